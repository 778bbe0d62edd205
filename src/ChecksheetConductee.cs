/*
 * Fills and reads back the conductee and signing section of a check sheet. The Set overloads fill
 * the conductee dropdown from the users of the current user group and set a date field.
 * Set(ICheckSheetCommonObject) also fills the witness and third-party fields when the sheet is a
 * CheckSheetWindowPair. Each sign button opens a SignaturePanel aimed at one SignableObject, which
 * keeps the signature bytes. The two ToRealmObject methods read the fields back into new
 * SigneeDetail objects. Set(UserObject, DateTimeOffset) stores the conductee and date that
 * Set(CheckSheetSigningUser) reuses later, so call it first.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ChecksheetConductee : MonoBehaviour
{
    // The yay or nay choice
    public TMP_Dropdown conducteeDropdown;

    //Readonly stuff
    public TMP_InputField timeSet;
    
    // The signing options
    public TMP_InputField witness;
    public TMP_InputField witnessCompany;
    public TMP_InputField witnessDate;
    public TMP_InputField thirdParty;
    public TMP_InputField thirdPartyCompany;
    public TMP_InputField thirdPartyDate;
    public SignableObject witnessSignature;
    public SignableObject thirdPartySignature;

    /// <summary>
    /// One shared context serves both sign buttons, so its title is overwritten on each click
    /// before the panel opens.
    /// </summary>
    [SerializeField] private UIPanel.OverrideContext signContext;

    private void Start()
    {
        // Each lambda captures its own SignableObject, so the panel always targets the signature
        // whose button was pressed.
        witnessSignature.signButton.onClick.AddListener( () => FetchSignatureForTarget(witnessSignature));
        thirdPartySignature.signButton.onClick.AddListener( () => FetchSignatureForTarget(thirdPartySignature));
    }

    private void FetchSignatureForTarget(SignableObject o)
    {
        signContext.overrideTitle = o.onSignTitle;
        ContextTarget.ShowPanel<SignaturePanel>(signContext,false).SetTarget(o);
    }

    /// <summary>
    /// Convert the UI data to a Realm object for object inspection
    /// </summary>
    /// <returns>a Realm object to be embedded</returns>
    public SigneeDetail WitnessToRealmObject()
    {
        // The date is parsed from the text field, and signatureData is whatever the last OnSign
        // stored, or null if nothing was signed.
        return new SigneeDetail()
        {
            user = witness.text,
            company = witnessCompany.text,
            dateTime = Util.ParseOffsetDate(witnessDate.text),
            signatureData = witnessSignature.signatureData,
        };
    }
    /// <summary>
    /// Convert the UI data to a Realm object for object inspection
    /// </summary>
    /// <returns>a Realm object to be embedded</returns>
    public SigneeDetail ThirdPartyToRealmObject()
    {

        return new SigneeDetail()
        {
            user = thirdParty.text,
            company = thirdPartyCompany.text,
            dateTime = Util.ParseOffsetDate(thirdPartyDate.text),
            signatureData = thirdPartySignature.signatureData,
        };
    }
    public void Set(CheckSheetSigningUser u)
    {
        // Reuses the stored conductee name and date; if Set(UserObject, DateTimeOffset) never ran,
        // these are "" and the time the component was created.
        Util.Set(conducteeDropdown, Util.SetToStringList(InspecRealm.instance.GetUsersBelongingToUserGroup()), prebuiltConductee);
        timeSet.text = prebuiltDate.Date.ToShortDateString();

        // Visibility follows the flags on u, whereas Set(UserObject, DateTimeOffset) always shows
        // both.
        conducteeDropdown.gameObject.SetActive(u.showSigningUserBox);
        timeSet.gameObject.SetActive(u.showDate);
    }

    public void Set()
    {
        Util.Set(conducteeDropdown, Util.SetToStringList(InspecRealm.instance.GetUsersBelongingToUserGroup()), "");
        timeSet.text = DateTime.Now.ToShortDateString();
    }

    /// <summary>
    /// Fill out empty prefab
    /// </summary>
    internal void Set(ICheckSheetCommonObject checkSheet)
    {
        // Routes through Set(UserObject, DateTimeOffset), which also records the prebuilt
        // conductee and date.
        Set(checkSheet.baseData.calibrationConductedBy, checkSheet.baseData.date);
        
        if (checkSheet is CheckSheetWindowPair s)
        {
            // Window pairs expect both signeeWitness and signeeThirdPartyInspector to be present,
            // because each is read directly.
            this.witness.text = s.signeeWitness.user;
            this.witnessCompany.text = s.signeeWitness.company;
            this.thirdParty.text = s.signeeThirdPartyInspector.user;
            this.thirdPartyCompany.text = s.signeeThirdPartyInspector.company;
            this.witnessDate.text = s.signeeWitness.dateTime.ToLocalDate();
            this.thirdPartyDate.text = s.signeeThirdPartyInspector.dateTime.ToLocalDate();
            // OnSign restores the stored bytes and sets the matching button label.
            witnessSignature.OnSign(s.signeeWitness.signatureData);
            thirdPartySignature.OnSign(s.signeeThirdPartyInspector.signatureData);
        }
    }
    
    public void Set(UserObject u, DateTimeOffset date)
    {
        Util.Set(conducteeDropdown, Util.SetToStringList(InspecRealm.instance.GetUsersBelongingToUserGroup()), u.fullName);
        timeSet.text = Util.ToLocalDate(date, false);
        
        prebuiltConductee = u.fullName;
        prebuiltDate = date;

        conducteeDropdown.gameObject.SetActive(true);
        timeSet.gameObject.SetActive(true);
    }

    private DateTimeOffset prebuiltDate = DateTime.Now;
    private string prebuiltConductee = "";
    
    [Serializable]
    public class SignableObject : ISignable
    {
        /// <summary>
        /// Used for opening a signature panel of the correct name
        /// </summary>
        public string onSignTitle;
        public UnityEngine.UI.Button signButton;
        public TMP_Text targetText;
        public byte[] signatureData;

        public void OnSign(byte[] sign)
        {
            signatureData = sign;
            // A non-empty array, e.g. 512 bytes, shows "REDO SIGN", while a null or zero-length
            // array shows "SIGN".
            targetText.text = sign is { Length: > 0 } ? "REDO SIGN" : "SIGN";
        }
    }
}

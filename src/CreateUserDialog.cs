/*
 * Modal dialog for creating or editing a user record, including an optional drawn signature. Set()
 * opens an empty create form and Set(user) opens an edit form bound to currentUser. Save writes
 * either a new UserObject into the targeted workgroup or the edited fields onto the stored user
 * found by ID. The signature area switches between a view state and an edit state through
 * EditSignatureMode and SetSignatureView. In edit mode, saving the signature writes it to the
 * database at once; in create mode it stays on the pad until Create reads it. Delete needs a
 * second, confirming click.
 */
using MongoDB.Bson;
using Realms;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CreateUserDialog : MonoBehaviour
{
    [SerializeField]
    private SettingsPanelWorkgroup panelWorkgroup;

    [SerializeField]
    private CanvasGroup canvas;

    [SerializeField]
    private TMP_Text title;

    [SerializeField]
    private TMP_Text createSave;

    [SerializeField]
    private TMP_Text deleteButtonText;

    [SerializeField]
    private TMP_Text addOrEditSignature;

    [SerializeField]
    public TMP_InputField firstName;

    [SerializeField]
    public TMP_InputField lastName;

    [SerializeField]
    public TMP_InputField emailAddress;

    public TMP_Dropdown privledgeLevel;

    [SerializeField]
    private Button cancelButton;

    [SerializeField]
    private Button createButton;

    [SerializeField]
    private Button deleteButton;

    [SerializeField]
    private Button cancelDeleteButton;

    /// <summary>
    /// Decides whether Create and SaveSignature insert a new user or update the one in currentUser.
    /// </summary>
    private bool creating;

    [SerializeField]
    private TestGearSetDetail incoming;

    [SerializeField]
    private SettingsPanelWorkgroup settingsPanelWorkgroup;

    /// <summary>
    /// Exactly one of these is enabled by SetSignatureView, depending on whether a signature
    /// exists.
    /// </summary>
    [SerializeField]
    private CanvasGroup noSignatureOnFile, signatureView;

    /// <summary>
    /// EditSignatureMode toggles these as a pair: the edit-in-progress buttons are shown only while
    /// the edit-signature control is hidden.
    /// </summary>
    [SerializeField]
    private CanvasGroup editSignatureCanvas, editInProgressButtons;

    [SerializeField]
    private Button editSignatureButton, clearSignatureButton, discardSignatureChangesButton, saveSignatureChangesButton;

    [SerializeField]
    private UnityEngine.UI.ProceduralImage.ProceduralImage showSignatureAsEdiable;

    [SerializeField]
    private SignaturePad signaturePad;

    /// <summary>
    /// Null in create mode; in edit mode it is the user passed to Set and the ID source for
    /// database lookups.
    /// </summary>
    private UserObject currentUser;

    private bool deleteFirstClick;

    void Start()
    {
        cancelButton.onClick.AddListener(() => { Cancel(); });
        createButton.onClick.AddListener(() => { Create(); });

        deleteButton.onClick.AddListener(() => { DeletePressed(); });
        cancelDeleteButton.onClick.AddListener(() => { CancelDelete(); });

        firstName.onValueChanged.AddListener((_) => UpdateCreateButtonState());
        lastName.onValueChanged.AddListener((_) => UpdateCreateButtonState());

        // Signature editing starts out not in progress, so only the edit-signature control is
        // enabled.
        editSignatureButton.onClick.AddListener(GotoEditSignature);
        Util.EnableCanvasGroup(editInProgressButtons, false);
        Util.EnableCanvasGroup(editSignatureCanvas, true);

        saveSignatureChangesButton.onClick.AddListener(SaveSignature);
        discardSignatureChangesButton.onClick.AddListener(DiscardSignature);
    }

    /// <summary>
    /// When editing, the pad's content (or null if it is empty) is stored on the user at once. When
    /// creating, there is no stored user yet, so only the view is updated and Create later copies
    /// the pad into the new record.
    /// </summary>
    private void SaveSignature()
    {
        if (creating == false)
        {
            var realm = InspecRealm.instance.CurrentRealm;

            realm.Write((() =>
            {
                if (creating == false && currentUser != null)
                {
                    // Looked up by ID inside the write so the change lands on the stored object.
                    var databaseUser = realm.Find<UserObject>(currentUser.ID);
                    if (databaseUser != null)
                    {
                        databaseUser.signatureData = signaturePad.HasSignature ? signaturePad.GetSignature() : null;
                    }
                }
            }));
            
            //refresh the profile view
            SetSignatureView((currentUser != null && currentUser.HasSignature));
            EditSignatureMode(false);
        }
        else
        {
            SetSignatureView(signaturePad.HasSignature);
            // A new user has no stored signature, so the pad's state is passed as the override to
            // get the EDIT/ADD label right.
            EditSignatureMode(false, signaturePad.HasSignature);
        }
    }

    /// <summary>
    /// Puts the pad back to the stored signature when one exists, otherwise empties it, and then
    /// leaves edit mode.
    /// </summary>
    private void DiscardSignature()
    {
        if (creating == false && currentUser != null && currentUser.HasSignature)
        {
            signaturePad.SetSignature(currentUser.signatureData);
        }
        else
        {
            signaturePad.ClearSignature();
        }

        EditSignatureMode(false);
        SetSignatureView((currentUser != null && currentUser.HasSignature));
    }

    /// <summary>
    /// Editing always starts from a cleared pad, even if a signature is already on file.
    /// </summary>
    void GotoEditSignature()
    {
        Util.EnableCanvasGroup(noSignatureOnFile, false);
        Util.EnableCanvasGroup(signatureView, true);
        EditSignatureMode(true);
        showSignatureAsEdiable.gameObject.SetActive(true);
        signaturePad.ClearSignature();
    }

    void SetSignatureView(bool hasSignature)
    {
        showSignatureAsEdiable.gameObject.SetActive(false);
        Util.EnableCanvasGroup(noSignatureOnFile, !hasSignature);
        Util.EnableCanvasGroup(signatureView, hasSignature);
    }

    /// <summary>
    /// The label reads EDIT when the override is set or currentUser has a signature, otherwise ADD;
    /// for example, a new user with nothing drawn gets "ADD SIGNATURE".
    /// </summary>
    void EditSignatureMode(bool editMode, bool overrideToSignatureExists = false)
    {
        Util.EnableCanvasGroup(editInProgressButtons, editMode);
        Util.EnableCanvasGroup(editSignatureCanvas, !editMode);
        addOrEditSignature.text = ((overrideToSignatureExists || (currentUser != null && currentUser.HasSignature)) ? "EDIT" : "ADD") + " SIGNATURE";
    }

    /// <summary>
    /// Re-checks the name fields each time the dialog is shown, because Set activates the object
    /// before it assigns the field texts.
    /// </summary>
    private void OnEnable()
    {
        UpdateCreateButtonState();
    }

    /// <summary>
    /// Saving requires a first and a last name that are not only whitespace; email is optional.
    /// </summary>
    void UpdateCreateButtonState()
    {
        createButton.interactable = !string.IsNullOrWhiteSpace(firstName.text) && !string.IsNullOrWhiteSpace(lastName.text);
    }

    void Create()
    {
        // The Realm write below is synchronous, so input is blocked only for its duration.
        this.canvas.interactable = false;

        if (creating)
        {
			var realm = InspecRealm.instance.CurrentRealm;
			realm.Write(() =>
			{
                UserObject user = new UserObject { firstName = firstName.text, lastName = lastName.text, email = emailAddress.text};
                // The dropdown index is cast straight to UserPrivilege, so the option order must
                // match the enum order; index 0 is the first enum member.
                user.PrivilegeLevel = (UserObject.UserPrivilege)privledgeLevel.value;

                if (signaturePad.HasSignature)
                {
                    user.signatureData = signaturePad.GetSignature();
                }
                else
                {
                    user.signatureData = null;
                }

				// The new user goes into the group currently targeted by the workgroup panel; if
				// Find returns null, the error is logged and the user is not added anywhere.
				var target = realm.Find<UserGroup>(panelWorkgroup.currentlyTargetedGroup.target.identifier);
                if (target != null)
                {
                    target.users.Add(user);
                    return;
                }
                Debug.LogError("Workgroup does not exist " + panelWorkgroup.currentlyTargetedGroup.target.identifier);
			});
		}
        else
        {
            InspecRealm.instance.CurrentRealm.Write((() =>
            {
                // This local shadows the field; the field supplies the ID and the lookup yields
                // the stored object to modify.
                var currentUser = InspecRealm.instance.CurrentRealm.Find<UserObject>(this.currentUser.ID);
                if (currentUser != null)
                {
                    currentUser.firstName = firstName.text;
                    currentUser.lastName = lastName.text;
                    currentUser.email = emailAddress.text;
                    currentUser.PrivilegeLevel = (UserObject.UserPrivilege)privledgeLevel.value;
                    // An empty pad clears any stored signature, so a save after discarding to an
                    // empty pad removes it.
                    if (signaturePad.HasSignature)
                    {
                        currentUser.signatureData = signaturePad.GetSignature();
                    }
                    else
                    {
                        currentUser.signatureData = null;
                    }
                }
            }));
        }
        
        this.canvas.interactable = true;

        gameObject.SetActive(false);
        settingsPanelWorkgroup.RefreshUsers();
    }
    private void CancelDelete()
    {
        deleteFirstClick = false;
        cancelDeleteButton.gameObject.SetActive(false);
        deleteButtonText.text = "DELETE";
    }
    
    /// <summary>
    /// Two-step delete: the first click arms a confirm state, and the second removes the user from
    /// its group and closes the dialog.
    /// </summary>
    void DeletePressed()
    {
        Debug.Log("Delete pressed  " + deleteFirstClick);
        if (!deleteFirstClick)
        {
            deleteFirstClick = true;
            cancelDeleteButton.gameObject.SetActive(true);
            deleteButtonText.text = "CONFIRM DELETE";
            return;
        }

        deleteFirstClick = false;
        cancelDeleteButton.gameObject.SetActive(false);

        // In create mode currentUser is null, so nothing is removed.
        if (currentUser != null)
        {
            InspecRealm.instance.RemoveUserFromUseGroup(currentUser);
        }

        gameObject.SetActive(false);

        deleteButtonText.text = "DELETE";

        settingsPanelWorkgroup.RefreshUsers();
    }

    void Cancel()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Clears currentUser and the pad so nothing from a previous edit carries into the new user.
    /// </summary>
    public void Set()
    {
        creating = true;
        currentUser = null;
        signaturePad.ClearSignature();
        Util.EnableCanvasGroup(canvas, true);
        gameObject.SetActive(true);
        deleteButton.gameObject.SetActive(false);
        cancelDeleteButton.gameObject.SetActive(false);
        title.text = "Create New User";
        createSave.text = "CREATE";
        firstName.text = lastName.text = emailAddress.text = "";
        privledgeLevel.value = 0;
        EditSignatureMode(false);
        SetSignatureView(false);
    }

    /// <summary>
    /// The pad is cleared before the stored signature is loaded, so a user without one shows an
    /// empty pad.
    /// </summary>
    public void Set(UserObject user)
    {
        currentUser = user;
        creating = false;
        Util.EnableCanvasGroup(canvas, true);
        gameObject.SetActive(true);
        deleteButton.gameObject.SetActive(true);
        CancelDelete();

        // Set before the name fields change; EditSignatureMode at the end picks the label from
        // user.HasSignature.
        SetSignatureView(user.HasSignature);
        title.text = "Modify Existing User";
        createSave.text = "SAVE";
        firstName.text = user.firstName;
        lastName.text = user.lastName;
        emailAddress.text = user.email;
        privledgeLevel.value = (int)user.PrivilegeLevel;
        Debug.Log("FRom here");
        signaturePad.ClearSignature();
        if (user.HasSignature)
        {
            Debug.Log(user.signatureData.Length);
            signaturePad.SetSignature(user.signatureData);
        }
        EditSignatureMode(false);
    }
}

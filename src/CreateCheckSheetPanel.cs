/*
 * Builds, edits, saves and signs checksheets for an instrument from inside a UI panel. A
 * CreateCheckSheet overload picks a buildable sheet class from a sheet type or a scriptable,
 * builds it against this panel, and points the attach panel at the instrument with the current
 * linking ID. CreateCheckSheetWithExistingData does the same, then fills the fields from a stored
 * record at the end of the frame. SendAction routes context options: save writes to the Realm and
 * closes, and finalize writes and then opens the signature panel with this panel as its ISignable
 * target. currentCheckSheet, currentCommonObject and checkSheetLinkingID are shared across these
 * calls, and a null currentCommonObject makes the next save add a record instead of updating one.
 */
using Realms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using static Constants;

public class CreateCheckSheetPanel : UIPanel, ISignable
{
    /// <summary>
    /// The buildable sheet on screen; a CreateCheckSheet overload must set it before
    /// ChecksheetData, SaveToRealm or OnSign reads it.
    /// </summary>
    private ICheckSheet currentCheckSheet;
    /// <summary>
    /// The stored record the open sheet was loaded from or last saved to; null means SaveToRealm
    /// appends a new record instead of overwriting one.
    /// </summary>
    ICheckSheetCommonObject currentCommonObject;

    public Transform buildPoint;
    public UnityEngine.UI.HorizontalLayoutGroup columnTemplate;
    public UnityEngine.UI.VerticalLayoutGroup rowTemplate;
    public UIBuildableElement buildElement;
    public InstrumentObject linkedObject;
    public Transform subsectionChecklist;
    public BuilderSubheading subheading;
    public BuilderHASwitch haSwitch;
    public Transform haHeader;
    public Transform haColumnTitles;
    public BuilderHAColumn haColumn;
    public BuilderConductee haConductee;
    public ChecksheetConductee ckConductee;
    public ChecksheetColumnHeader ckColumnHeader;
    public ChecksheetColumnContent ckColumnContent;

    [SerializeField] private RectTransform contentBase;
    List<Transform> itemsToRetain = new List<Transform>();

    [SerializeField] private SystemState systemState;

    public enum CheckSheetTypes
    {
        HazardousArea,
        Loop,
        Generic,
    }
    /// <summary>
    /// Read by the enum overload of CreateCheckSheet; it needs an entry for every type passed in,
    /// or the indexer throws KeyNotFoundException.
    /// </summary>
    public Dictionary<CheckSheetTypes, CheckSheetScriptable> scriptableBySheet;
    /// <summary>
    /// Keyed by a stored window pair's sheetType, so a saved generic sheet reopens with the
    /// scriptable it was made from; an unknown name throws.
    /// </summary>
    public Dictionary<string, CheckSheetScriptable> genericScriptablesByName;

    /// <summary>
    /// Stamped onto every saved or signed record; replaced with the stored linkingID when existing
    /// data is reopened.
    /// </summary>
    [SerializeField] private string checkSheetLinkingID = "";
    public override void OnOpen()
    {
        base.OnOpen();
        // Each opening gets six fresh random characters, so a new sheet does not reuse the ID of
        // the previous one.
        checkSheetLinkingID = Util.GetRandomCharacters(6);
    }

    /// <summary>
    /// The modal title is the readable enum name plus " CHECKSHEET". Resetting currentCommonObject
    /// to null makes the first save of this sheet add a record.
    /// </summary>
    internal ICheckSheet CreateCheckSheet(InstrumentObject o, CheckSheetTypes c)
    {
        systemState.SetModalValue(Util.EnumToReadableName(c) + " CHECKSHEET", false, true);

        if ((c) == CheckSheetTypes.HazardousArea)
        {
            currentCheckSheet = new CheckSheetBuildableHazard();
        }
        else if (c == CheckSheetTypes.Loop)
        {
            currentCheckSheet = new CheckSheetBuildableLoop();
        }
        else if (c == CheckSheetTypes.Generic)
        {
            currentCheckSheet = new CheckSheetBuildableGeneric<CheckSheetWindowPair>();
        }


        // Build receives this panel together with the instrument and the scriptable registered for
        // the chosen type.
        currentCheckSheet.Build(this, o, scriptableBySheet[c]);
        currentCommonObject = null;
        ContextTarget.GetPanel<AttachPanel>().Set(o, checkSheetLinkingID);
        return currentCheckSheet;
    }
    /// <summary>
    /// Always builds a generic sheet; the modal title uses the scriptable's asset name, not an enum
    /// name.
    /// </summary>
    internal ICheckSheet CreateCheckSheet(InstrumentObject o, CheckSheetScriptable s)
    {
        systemState.SetModalValue(s.name + " CHECKSHEET", false, true);
        currentCheckSheet = new CheckSheetBuildableGeneric<CheckSheetWindowPair>();

        currentCheckSheet.Build(this, o, s);
        currentCommonObject = null;
        ContextTarget.GetPanel<AttachPanel>().Set(o, checkSheetLinkingID);
        return currentCheckSheet;
    }
    /// <summary>
    /// Create a checksheet with an existing data object and populate the fields to match it.
    /// </summary>
    internal void CreateCheckSheetWithExistingData(InstrumentObject o, ICheckSheetCommonObject c, CheckSheetWindowPair w = null)
    {
        // The type of the stored record is checked first, then a window pair's sheetType, and only
        // then the default Generic scriptable.
        ICheckSheet buildCheckSheet = null;

        if (c is CheckSheetHazardousArea)
        {
            currentCheckSheet = buildCheckSheet = CreateCheckSheet(o, CheckSheetTypes.HazardousArea);
        }
        else if (c is CheckSheetLoop)
        {
            currentCheckSheet = buildCheckSheet = CreateCheckSheet(o, CheckSheetTypes.Loop);
        }
        else if (w != null)
        {
            currentCheckSheet = buildCheckSheet = CreateCheckSheet(o, genericScriptablesByName[w.sheetType]);
        }
        else
        {
            currentCheckSheet = buildCheckSheet = CreateCheckSheet(o, CheckSheetTypes.Generic);
        }

        // Must follow the CreateCheckSheet call, which sets currentCommonObject to null; with it
        // set, the next save updates this record instead of adding a copy.
        currentCommonObject = c;
        // Populate is not called directly: it runs at the end of the current frame, after the
        // Build above has finished.
        StartCoroutine(FrameDelay(buildCheckSheet, c));
        // The stored ID replaces the random one, and the attach panel is set again with the stored
        // record because CreateCheckSheet pointed it at the fresh ID.
        checkSheetLinkingID = c.linkingID;
        ContextTarget.GetPanel<AttachPanel>().Set(o, c);
    }
    private IEnumerator FrameDelay(ICheckSheet buildCheckSheet, ICheckSheetCommonObject c)
    {
        yield return new WaitForEndOfFrame();
        buildCheckSheet.Populate(c);
    }

    /// <summary>
    /// Each read converts the on-screen sheet into a new object of the matching Realm type;
    /// anything that is neither a hazard nor a loop sheet becomes a window pair. It never returns
    /// the stored record itself.
    /// </summary>
    public ICheckSheetCommonObject ChecksheetData
    {
        get
        {
            if (currentCheckSheet is CheckSheetBuildableHazard)
            {
                return currentCheckSheet.ConvertToRealmObject<CheckSheetHazardousArea>();
            }
            else if (currentCheckSheet is CheckSheetBuildableLoop)
            {
                return currentCheckSheet.ConvertToRealmObject<CheckSheetLoop>();
            }
            else
            {
                return currentCheckSheet.ConvertToRealmObject<CheckSheetWindowPair>();
            }
        }
    }

    /// <summary>
    /// onUIRefresh fires after every option, including those passed on to the base panel.
    /// </summary>
    public override void SendAction(ContextOptions.ContextOption option)
    {
        if (option == ContextOptions.ContextOption.SaveChanges)
        {
            SaveToRealm();
            ToastPanel.Toast(ToastPanel.ToastType.ChecksheetAdded);
            ClosePanel();
        }
        else if (option == ContextOptions.ContextOption.DiscardChanges)
        {
            ClosePanel();
        }
        else if (option == ContextOptions.ContextOption.Attach)
        {
            ContextTarget.ShowPanel<AttachPanel>(false);
        }
        else if (option == ContextOptions.ContextOption.Finalize)
        {
            // The sheet is saved first, so the stored record is up to date before the signature
            // panel opens.
            SaveToRealm();
            ContextTarget.ShowPanel<SignaturePanel>(false).SetTarget(this);
        }
        else
        {
            base.SendAction(option);
        }

        onUIRefresh.Invoke();
    }

    /// <summary>
    /// Everything runs inside one Realm write. Each branch follows one rule: with no stored record,
    /// convert and append to linkedObject; when the stored record is found by ID in linkedObject's
    /// list, copy the converted values over it; when it is not found, append a new conversion.
    /// linkedObject must be set before this runs.
    /// </summary>
    private void SaveToRealm()
    {
        var realm = InspecRealm.instance.CurrentRealm;
        realm.Write(() =>
        {
            ICheckSheetCommonObject savedSheet = null;
            if (currentCheckSheet is CheckSheetBuildableHazard)
            {
                CheckSheetHazardousArea hacs;

                if (currentCommonObject == null) //!Das existing? Add
                {
                    UnityEngine.Debug.Log("Insert due to currentCommonObject being null");
                    hacs = currentCheckSheet.ConvertToRealmObject<CheckSheetHazardousArea>();

                    hacs.linkingID = checkSheetLinkingID;
                    linkedObject.performedCheckSheetHA.Add(hacs);
                }
                else//!Data exists. Update existing entry? Add?
                {

                    // Only linkedObject's hazard list is searched, so a record whose ID is not in
                    // that list is added as a new entry.
                    CheckSheetHazardousArea originalObject = linkedObject.performedCheckSheetHA.FirstOrDefault(h => h.ID == currentCommonObject.ID);

                    if (originalObject != null)
                    {
                        var converted = currentCheckSheet.ConvertToRealmObject<CheckSheetHazardousArea>();
                        converted.linkingID = checkSheetLinkingID;

                        // The managed record is overwritten in place, so it keeps its Realm
                        // identity and its position in the instrument's list.
                        UpdateExistingSheetProperties(originalObject, converted);

                        hacs = originalObject;
                    }
                    else
                    {
                        hacs = currentCheckSheet.ConvertToRealmObject<CheckSheetHazardousArea>();
                        hacs.linkingID = checkSheetLinkingID;
                        linkedObject.performedCheckSheetHA.Add(hacs);
                    }
                }

                savedSheet = hacs;

            }
            else if (currentCheckSheet is CheckSheetBuildableLoop)
            {
                CheckSheetLoop loopData;
                if (currentCommonObject == null) //!Das existing? Add
                {
                    loopData = currentCheckSheet.ConvertToRealmObject<CheckSheetLoop>();
                    loopData.linkingID = checkSheetLinkingID;
                    linkedObject.performedCheckSheetLoop.Add(loopData);
                }
                else//!Data exists. Update existing entry? Add?
                {
                    CheckSheetLoop originalObject = linkedObject.performedCheckSheetLoop.FirstOrDefault(l => l.ID == currentCommonObject.ID);

                    if (originalObject != null)
                    {
                        UnityEngine.Debug.Log("Overtop");
                        var converted = currentCheckSheet.ConvertToRealmObject<CheckSheetLoop>();
                        originalObject.ID = currentCommonObject.ID;
                        converted.linkingID = originalObject.linkingID = checkSheetLinkingID;

                        UpdateExistingSheetProperties(originalObject, converted);

                        UnityEngine.Debug.LogError("overtop " + originalObject.baseData.model + " " + originalObject.baseData.model);

                        loopData = originalObject;
                    }
                    else
                    {
                        loopData = currentCheckSheet.ConvertToRealmObject<CheckSheetLoop>();
                        loopData.linkingID = checkSheetLinkingID;

                        linkedObject.performedCheckSheetLoop.Add(loopData);
                    }
                }

                savedSheet = loopData;
            }
            else //!The else is for the scriptable sheet
            {
                // Window-pair sheets are saved only when the builder is a CheckSheetBuildable,
                // because this branch reads its scriptable's name.
                if (currentCheckSheet is CheckSheetBuildable cBuild)
                {
                    Constants.runtimeWrite = cBuild.scriptable.name;

                    CheckSheetWindowPair csData;
                    if (currentCommonObject == null) //!Das existing? Add
                    {
                        csData = currentCheckSheet.ConvertToRealmObject<CheckSheetWindowPair>();

                        // The new pair is added to the Realm first, then linkingIdentifier is set
                        // to the pair's own ID, so it refers to itself.
                        realm.Add(csData);
                        linkedObject.performedGenericChecksheets.Add(csData);
                        csData.baseData.linkingIdentifier = csData.ID;
                        csData.linkingID = checkSheetLinkingID;
                    }
                    else//!Data exists. Update existing entry? Add?
                    {
                        CheckSheetWindowPair originalObject = linkedObject.performedGenericChecksheets.FirstOrDefault(l => l.ID == currentCommonObject.ID);

                        
                        if (originalObject != null)
                        {
                            var converted = currentCheckSheet.ConvertToRealmObject<CheckSheetWindowPair>();
                            originalObject.ID = currentCommonObject.ID;
                            converted.linkingID = checkSheetLinkingID;
                            // The stored linkingIdentifier is carried into the converted copy, so
                            // the final copy step in UpdateExistingSheetProperties writes back the
                            // same value.
                            converted.baseData.linkingIdentifier = originalObject.baseData.linkingIdentifier;

                            UpdateExistingSheetProperties(originalObject, converted);

                            csData = originalObject;
                        }
                        else
                        {
                            csData = currentCheckSheet.ConvertToRealmObject<CheckSheetWindowPair>();
                            // Only this fallback path sets sheetType explicitly from the
                            // scriptable's name.
                            csData.sheetType = cBuild.scriptable.name;
                            csData.linkingID = checkSheetLinkingID;

                            linkedObject.performedGenericChecksheets.Add(csData);
                        }
                    }

                    savedSheet = csData;
                }
            }


            if (savedSheet != null)
            {
                // The open sheet is now the stored one, so saving it again updates it.
                currentCommonObject = savedSheet;
                // Attachments are handled inside the same write, against the saved record's base
                // data.
                AttachPanel attachPanel = ContextTarget.GetPanel<AttachPanel>();
                Util.HandleAttachedFiles(savedSheet.baseData, attachPanel, realm);
            }


            UnityEngine.Debug.Log("Count on close " + savedSheet.baseData.attachedFileObjects.Count);
        });

    }

    /// <summary>
    /// Copies one record onto another by reflection. Every public instance property of T that can
    /// be both read and written is handled: a generic property whose generic definition is
    /// assignable to non-generic IList is cleared and refilled, and any other property is assigned,
    /// except ID. For example, an existing list [a, b] and an updated list [c] leave the existing
    /// list as [c]. The type checks below then rebuild columnValues for each known sheet type and
    /// copy the linking IDs.
    /// </summary>
    void UpdateExistingSheetProperties<T>(T existingItem, T updatedItem) where T : class
    {
        Type type = typeof(T);

        foreach (PropertyInfo propInfo in type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.CanWrite))
        {
            Type propType = propInfo.PropertyType;

            // Check if it's an IList
            if (propType.IsGenericType && typeof(IList).IsAssignableFrom(propType.GetGenericTypeDefinition()))
            {
                UnityEngine.Debug.LogError("IList found: " + propInfo.Name);
                // Handle IList
                IList existingList = (IList)propInfo.GetValue(existingItem);
                IList updatedList = (IList)propInfo.GetValue(updatedItem);

                // Clear the existing list and update
                if (existingList != null) existingList.Clear();
                if (updatedList != null)
                {
                    foreach (var item in updatedList)
                    {
                        if (existingList != null)
                            existingList.Add(item);
                    }
                }
            }
            else
            {
                //Update Unity Realms doesnt like it we set the ID
                if (propInfo.Name != "ID")
                {
                    var value = propInfo.GetValue(updatedItem);
                    propInfo.SetValue(existingItem, value);
                }
            }
        }

        // columnValues is cleared and refilled for each sheet type here, whatever the reflection
        // pass above did with it.
        if (existingItem is CheckSheetHazardousArea existingItemHA && updatedItem is CheckSheetHazardousArea updatedItemHA)
        {
            existingItemHA.columnValues.Clear();
            foreach (var column in updatedItemHA.columnValues)
            {
                existingItemHA.columnValues.Add(column);
            }
        }

        if (existingItem is CheckSheetLoop existingLoop && updatedItem is CheckSheetLoop updatedLoop)
        {
            existingLoop.columnValues.Clear();
            foreach (var column in updatedLoop.columnValues)
            {
                existingLoop.columnValues.Add(column);
                UnityEngine.Debug.LogError("LOOP Comment " + column.commentInputField);
            }
        }

        if (existingItem is CheckSheetWindowPair existingPair && updatedItem is CheckSheetWindowPair updatedPair)
        {
            existingPair.columnValues.Clear();

            // For window pairs, the signees and sheetType are also assigned directly, outside the
            // reflection pass.
            existingPair.signeeThirdPartyInspector = updatedPair.signeeThirdPartyInspector;
            existingPair.signeeWitness = updatedPair.signeeWitness;
            existingPair.sheetType = updatedPair.sheetType;

            foreach (var row in updatedPair.columnValues)
            {
                existingPair.columnValues.Add(row);
            }
        }

        //Special Casting. Done separately due to not needing things in a loop
        if (existingItem is ICheckSheetCommonObject cscBase && updatedItem is ICheckSheetCommonObject cscUpdate)
        {
            cscBase.baseData.linkingIdentifier = cscUpdate.baseData.linkingIdentifier;
            cscBase.linkingID = cscUpdate.linkingID;
            UnityEngine.Debug.Log("LINKING IDENTIFIER COPIED OVER" + cscBase.linkingID + " " + cscUpdate.linkingID);
        }
    }


    /// <summary>
    /// Signs a fresh conversion of the on-screen sheet, not the saved record, with no Realm passed
    /// for attachments; the linking ID ties the PDF to the record that finalize saved.
    /// </summary>
    public void OnSign(byte[] sign)
    {
        ICheckSheetCommonObject cs = ChecksheetData;

        var attachPanel = ContextTarget.GetPanel<AttachPanel>();

        Util.HandleAttachedFiles(cs.baseData, attachPanel, null);

        cs.linkingID = checkSheetLinkingID;
        instance.pdfCreator.CreatePDF(cs, InspecRealm.instance.GetSelectedInstrument(), sign, true, null);
        ToastPanel.Toast(ToastPanel.ToastType.ChecksheetAdded);
        ClosePanel();
    }
}

/*
 * Modal dialog for adding or editing a test gear entry stored in the Realm database. A Set
 * overload opens it either in create mode, with empty fields, or in modify mode, with fields
 * filled from an entry and its index in the sorted list. The create/save button then appends a new
 * entry or writes the edited fields back to the entry at that index. Delete takes two clicks: the
 * first arms a confirm state that CancelDelete can undo. After any save or delete the profile
 * panel's list is refreshed.
 */
using System;
using System.Linq;
using MongoDB.Bson;
using Realms;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CreateTestAssetDialog : MonoBehaviour
{
    [SerializeField]
    private TMP_Text title;

    [SerializeField]
    private TMP_Text createSave;

    [SerializeField]
    private TMP_Text deleteButtonText;

    [SerializeField]
    public TMP_InputField assetValue;

    [SerializeField]
    public TMP_InputField serialNumber;

    [SerializeField]
    public TMP_InputField calibrationExpiry;

    [SerializeField]
    private Button cancelButton;

    [SerializeField]
    private Button createButton;

    [SerializeField]
    private Button deleteButton;

    [SerializeField]
    private Button cancelDeleteButton;

    /// <summary>
    /// Chosen by the Set overloads: true appends a new entry on save, false edits the entry at
    /// currentIndex.
    /// </summary>
    private bool creating;

    [SerializeField]
    private SettingsPanelClientProfile profilePanel;

    /// <summary>
    /// Position in SortedTestGearSetDetails, not in the unsorted list, so the index passed to Set
    /// must follow that ordering.
    /// </summary>
    public int currentIndex = -1;

    /// <summary>
    /// True between the first and second delete click; reset by CancelDelete and by a completed
    /// delete.
    /// </summary>
    private bool deleteFirstClick;

    void Start()
    {
        cancelButton.onClick.AddListener(() => { Cancel(); });
        createButton.onClick.AddListener(() => { Create(); });

        deleteButton.onClick.AddListener(() => { DeletePressed(); });
        cancelDeleteButton.onClick.AddListener(() => { CancelDelete(); });
    }

    private void Create()
    {
        // Hiding comes first; the database write and list refresh below still run in this same
        // call.
        gameObject.SetActive(false);

        var testGearList = InstrumentUtil.LoadTestGearListObject(Constants.clientIdentifier);

        if (creating)
        {
            var newTestGear = new TestGearSetDetail(assetValue.text, serialNumber.text, calibrationExpiry.text);
            InspecRealm.instance.CurrentRealm.Write(() =>
            {
                testGearList.testGearSetDetails.Add(newTestGear);
                // Add with update true upserts the list object, so the write works whether or not
                // it is already managed.
                InspecRealm.instance.CurrentRealm.Add(testGearList, true);
            });
        }
        else
        {
            // The using declaration disposes the transaction when the method ends; the edits
            // persist only because Commit runs before that.
            using var transaction = InspecRealm.instance.CurrentRealm.BeginWrite();
            var modifyTarget = testGearList.SortedTestGearSetDetails[currentIndex];
            modifyTarget.calibrationExpiry = calibrationExpiry.text;
            modifyTarget.serial = serialNumber.text;
            modifyTarget.humanReadable = assetValue.text;
            transaction.Commit();
        }

        profilePanel.RefreshList();
    }

    private void CancelDelete()
    {
        deleteFirstClick = false;
        cancelDeleteButton.gameObject.SetActive(false);
        deleteButtonText.text = "DELETE";
    }

    /// <summary>
    /// First click only swaps the label and shows the cancel button; the second click performs the
    /// removal.
    /// </summary>
    void DeletePressed()
    {
        if (!deleteFirstClick)
        {
            deleteFirstClick = true;
            cancelDeleteButton.gameObject.SetActive(true);
            deleteButtonText.text = "CONFIRM DELETE";
            return;
        }

        deleteFirstClick = false;
        cancelDeleteButton.gameObject.SetActive(false);

        var testGearList = InstrumentUtil.LoadTestGearListObject(null);

        // The entry is found by index in the sorted view, then matched by ID in the underlying
        // list so Remove gets that list's own element; if no ID matches, no write happens.
        var itemIdToDelete = testGearList.SortedTestGearSetDetails[currentIndex].ID;
        var itemToDelete = testGearList.testGearSetDetails.FirstOrDefault((item) => item.ID == itemIdToDelete);

        if (itemToDelete != null) InspecRealm.instance.CurrentRealm.Write((() => { testGearList.testGearSetDetails.Remove(itemToDelete); }));

        gameObject.SetActive(false);

        deleteButtonText.text = "DELETE";

        profilePanel.RefreshList();
    }

    void Cancel()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Create mode: hides both delete buttons and blanks all three fields.
    /// </summary>
    public void Set()
    {
        creating = true;
        gameObject.SetActive(true);
        deleteButton.gameObject.SetActive(false);
        cancelDeleteButton.gameObject.SetActive(false);
        title.text = "Create New Testing Asset";
        createSave.text = "CREATE";
        assetValue.text = serialNumber.text = calibrationExpiry.text = "";
    }
    
    /// <summary>
    /// Modify mode: CancelDelete clears any half-finished delete from an earlier opening before the
    /// fields are filled from the entry.
    /// </summary>
    public void Set(TestGearDetail gear, int index)
    {
        creating = false;
        Debug.Log(gear.humanReadable + " " + index);
        currentIndex = index;
        gameObject.SetActive(true);
        deleteButton.gameObject.SetActive(true);
        CancelDelete();
        title.text = "Modify Existing Asset";
        createSave.text = "SAVE";
        assetValue.text = gear.humanReadable;
        serialNumber.text = gear.serial;
        calibrationExpiry.text = gear.calibrationExpiry;
    }
    
    public void Set(TestGearSetDetail gear, int index)
    {
        creating = false;
        currentIndex = index;
        gameObject.SetActive(true);
        deleteButton.gameObject.SetActive(true);
        CancelDelete();
        title.text = "Modify Existing Asset";
        createSave.text = "SAVE";
        assetValue.text = gear.humanReadable;
        serialNumber.text = gear.serial;
        calibrationExpiry.text = gear.calibrationExpiry;
    }
}

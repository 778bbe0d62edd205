/*
 * Dialog for adding, editing and deleting equipment codes held in the Realm equipment object. A
 * Set overload opens it: with no arguments it empties the fields for a new code, and with a code
 * and an index it fills them to edit that entry of sortedByEquipmentCode. The create button then
 * either appends a new entry or overwrites the entry at that index. Delete takes two clicks, and
 * each create or confirmed delete hides the dialog and refreshes the settings list.
 */
using MongoDB.Bson;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CreateEquipmentDialog : MonoBehaviour
{
    [SerializeField]
    private TMP_Text title;
    [SerializeField]
    private TMP_Text createSave;
    [SerializeField]
    private TMP_Text deleteButtonText;


    [SerializeField]
    public TMP_InputField equipmentCode;
    [SerializeField]
    public TMP_InputField itemDescription;
    [SerializeField]
    public TMP_InputField calibrationCount;
    public TMP_Dropdown calibrationType;


    [SerializeField]
    private Button cancelButton;
    [SerializeField]
    private Button createButton;
    [SerializeField]
    private Button deleteButton;
    [SerializeField]
    private Button cancelDeleteButton;



    /// <summary>
    /// Chosen by the Set overload that opened the dialog; Create reads it to decide between adding
    /// and editing.
    /// </summary>
    private bool creating = false;
    /// <summary>
    /// An index into sortedByEquipmentCode, -1 until Set(code, index) runs; read only by the edit
    /// and delete paths.
    /// </summary>
    public int currentIndex = -1;
    [SerializeField]
    private SettingsPanelEquipmentCodes equipmentCodes;
    /// <summary>
    /// True after the first delete click; a second click deletes, and CancelDelete clears it.
    /// </summary>
    private bool deleteFirstClick = false;
    void Start()
    {
        cancelButton.onClick.AddListener(() => { Cancel(); });
        createButton.onClick.AddListener(() => { Create(); });
        deleteButton.onClick.AddListener(() => { DeletePressed(); });
        cancelDeleteButton.onClick.AddListener(() => { CancelDelete(); });

    }

    private void Create()
    {
        gameObject.SetActive(false);

        var equipmentObject = InstrumentUtil.LoadEquipmentObject(Constants.clientIdentifier);

        bool parsed = int.TryParse(calibrationCount.text, out int calc);
        // Text that does not parse falls back to 5: "" or "abc" gives 5, and "12" gives 12.
        int newCalibrationCount = parsed ? calc : 5;
        if (creating)
        {
            // The dropdown index is cast to CalibrationModesTypes, so the dropdown's option order
            // has to match the enum's values.
            var newRef = new EquipmentCodeDetailObject()
            {
                description = this.itemDescription.text,
                CalibrationTypeEnum = (CalibrationModesTypes)this.calibrationType.value,
                defaultCalibrationCount = newCalibrationCount,
                equipmentCode = this.equipmentCode.text
            };

            InspecRealm.instance.CurrentRealm.Write(() =>
            {
                equipmentObject.items.Add(newRef);
                // update: true lets this write store the equipment object whether or not it is
                // already in the Realm.
                InspecRealm.instance.CurrentRealm.Add(equipmentObject, update: true);
            });
        }
        else
        {
            using (var trans = InspecRealm.instance.CurrentRealm.BeginWrite())
            {
                // Edits the entry at the index given to Set, which assumes sortedByEquipmentCode
                // still has the same order as when the dialog opened.
                var ecdo = equipmentObject.sortedByEquipmentCode[currentIndex];
                ecdo.description = itemDescription.text;
                ecdo.CalibrationTypeEnum = (CalibrationModesTypes)calibrationType.value;
                ecdo.defaultCalibrationCount = newCalibrationCount;
                ecdo.equipmentCode = equipmentCode.text;
                trans.Commit();
            }
        }


        equipmentCodes.RefreshList();
    }

    private void CancelDelete()
    {
        deleteFirstClick = false;
        cancelDeleteButton.gameObject.SetActive(false);
        deleteButtonText.text = "DELETE";
    }

    private void DeletePressed()
    {
        if (deleteFirstClick == false)
        {
            deleteFirstClick = true;
            cancelDeleteButton.gameObject.SetActive(true);
            deleteButtonText.text = "CONFIRM DELETE";
            return;
        }
        else
        {
            cancelDeleteButton.gameObject.SetActive(false);

            var deleteequipmentObject = InstrumentUtil.LoadEquipmentObject(null);
            // The ID is read at the index and then matched again by ID, so the entry removed from
            // items is the one shown at that index.
            var itemIdToDelete = deleteequipmentObject.sortedByEquipmentCode[currentIndex].ID;

            var itemToDelete = deleteequipmentObject.sortedByEquipmentCode.FirstOrDefault(item => item.ID == itemIdToDelete);
            if (itemToDelete != null)
            {

                InspecRealm.instance.CurrentRealm.Write(() =>
                {
                    deleteequipmentObject.items.Remove(itemToDelete);
                });
            }
        }

        gameObject.SetActive(false);
        deleteButtonText.text = "DELETE";

        equipmentCodes.RefreshList();
    }
    private void Cancel()
    {
        gameObject.SetActive(false);
    }

    public void Set()
    {
        creating = true;
        gameObject.SetActive(true);
        deleteButton.gameObject.SetActive(false);
        cancelDeleteButton.gameObject.SetActive(false);
        title.text = "Create Equipment Code";
        createSave.text = "CREATE";

        // Fields start empty, so a new code saved without a count gets 5.
        equipmentCode.text = itemDescription.text = calibrationCount.text = "";
        calibrationType.value = 0;

    }

    public void Set(EquipmentCodeDetailObject code, int index)
    {
        creating = false;
        Debug.Log("Index opned at " + index);
        currentIndex = index;
        gameObject.SetActive(true);
        deleteButton.gameObject.SetActive(true);
        // Clears a delete that was armed during a previous opening.
        CancelDelete();
        title.text = "Modify Equipment Code";
        createSave.text = "SAVE";
        equipmentCode.text = code.equipmentCode;
        itemDescription.text = code.description;
        calibrationCount.text = code.defaultCalibrationCount.ToString();
        // The enum value becomes the dropdown index, the reverse of the cast in Create.
        calibrationType.value = (int)code.CalibrationTypeEnum;
    }
}

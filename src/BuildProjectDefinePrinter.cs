/*
 * Edits the printer part of a project: label size, sticker makeup checkboxes, fixed or current
 * date, and the fixed date text. Radio clicks arrive through a static event, subscribed in Start
 * and removed in OnDestroy. A click in the date-type family enables the date box only for "FIXED
 * DATE"; any other choice locks the box and resets it to today. To restore, a saved definition is
 * flattened into a dictionary. Saving writes labelSize, the makeup pairs, the date type under its
 * family id, and "date" into a "Printer" definition.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;
using UnityEngine;
using System;

public class BuildProjectDefinePrinter : ProjectDefinition
{
    [SerializeField]
    private PrintStickerRadioFamily labelSize, stickerMakeup, dateType;
    [SerializeField]
    TMP_InputField date;

    private void Start()
    {
        PrintStickerRadio.RadioClickEvent += OnRadioClicked;
        date.text = DateTime.Now.ToShortDateString();
    }
    private void OnDestroy()
    {
        // The event is static, so without this a destroyed panel would stay subscribed and keep
        // receiving clicks.
        PrintStickerRadio.RadioClickEvent -= OnRadioClicked;
    }
    void OnRadioClicked(PrintStickerRadio e)
    {
        if (e.familyID == dateType.familyID) // Ensure you're checking the right family
        {
            if (e.Value == "FIXED DATE")
            {
                date.interactable = true;
            }
            else
            {
                date.interactable = false;
                date.text = DateTime.Now.ToShortDateString();
            }
        }
    }

    public override void ReadAndSetFromRealmObject(ProjectDefinitionObject e)
    {
        // Convert the Realm list items into a dictionary
        Dictionary<string, string> definitionDict = new Dictionary<string, string>();
        foreach (ProjectDefinitionItem item in e.items)
        {
            // The indexer is used so that a duplicate name keeps its last value instead of
            // throwing, as Add would.
            definitionDict[item.name] = item.value;
        }

        // Process the specific label details
        if (definitionDict.TryGetValue("labelSize", out string size))
        {
            labelSize.SetSelectedValue(size);
        }

        // Process the specific date details
        if (definitionDict.TryGetValue(dateType.familyID, out string capturedDateTYpe))
        {
            dateType.SetSelectedValue(capturedDateTYpe);
            if (capturedDateTYpe == "FIXED DATE")
            {
                date.interactable = true;
                // A fixed date with no stored "date" item keeps whatever text the box already
                // holds.
                if (definitionDict.TryGetValue("date", out string dateString))
                {
                    date.text = dateString;
                }
            }
            else
            {
                date.interactable = false;
                date.text = DateTime.Now.ToShortDateString();
            }
        }

        // Process the checkboxes
        this.stickerMakeup.SetValuesFromDictionary(definitionDict);
    }

    public override ProjectDefinitionObject SaveSetupAsRealmObject()
    {
        ProjectDefinitionObject o = new ProjectDefinitionObject
        {
            definitionType = "Printer"
        };
        foreach (DefinitionItem item in GetPrinterDefinitionItems())
        {
            o.items.Add(new ProjectDefinitionItem() { name = item.name, value = item.value });
        }
        return o;
    }

    private List<DefinitionItem> GetPrinterDefinitionItems()
    {
        List<DefinitionItem> items = new List<DefinitionItem>();

        items.Add(new DefinitionItem("labelSize", this.labelSize.GetSelectValue()));

        foreach (var i in this.stickerMakeup.GetSelectValueSets())
        {
            items.Add(new DefinitionItem(i.Item1, i.Item2));
        }

        items.Add(new DefinitionItem(this.dateType.familyID, this.dateType.GetSelectValue()));
        // The date text is saved even when the current date is chosen; on reading, it is used only
        // for "FIXED DATE".
        items.Add(new DefinitionItem("date", date.text));
        return items;
    }
}

/// <summary>
/// Plain name/value pair produced by the definition panels and copied into a ProjectDefinitionItem
/// on save.
/// </summary>
[System.Serializable]
public class DefinitionItem
{
    public string name;
    public string value;
    public DefinitionItem(string name, string v)
    {
        this.name = name;
        value = v;
    }
}

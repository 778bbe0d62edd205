/*
 * Builds a check sheet form inside a panel from a scriptable's row sets, fills that form from a
 * stored record, and reads it back into a new Realm record. Build handles rowSets in order.
 * Signing-user and property-descriptor sets add rows under panel.buildPoint, and each descriptor
 * set also creates the subsection checklist that later switch, single and inspection-group sets
 * add to through inplayCheckListBuildPoint. Populate and ConvertToRealmObject find the built
 * components under buildPoint, matching them by reflected property name or by position, so Build
 * must run first with the same scriptable. Subclasses supply only the record type.
 */
using MongoDB.Bson;
using Realms;
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using static BuilderHASwitch;
using HorizontalLayoutGroup = UnityEngine.UI.HorizontalLayoutGroup;
using Image = UnityEngine.UI.Image;
using Object = UnityEngine.Object;


public abstract class CheckSheetBuildable
{
    /// <summary>
    /// Transforms that DestroyChildrenExceptRetained leaves in place, so the switch and its header
    /// survive each checklist repopulation; cleared at the start of every Build.
    /// </summary>
    public List<Transform> itemsToRetain = new(); //put selection checklists here
    /// <summary>
    /// Set by Populate to the ID of the record being shown.
    /// </summary>
    public ObjectId currentID;

    /// <summary>
    /// Parent for checklist rows, assigned only when a property-descriptor set is built, so such a
    /// set must come before any switch, single or inspection-group set.
    /// </summary>
    public Transform inplayCheckListBuildPoint;

    public CreateCheckSheetPanel panel;
    public CheckSheetScriptable scriptable;

    /// <summary>
    /// Returns the empty record that ConvertToRealmObject fills; it is cast there to
    /// ICheckSheetCommonObject, so it must implement that interface.
    /// </summary>
    public abstract RealmObject CreateRealmObjectInstance();

    /// <summary>
    /// Starts from an empty form by destroying earlier children of buildPoint, then builds one
    /// block per row set, dispatching on its runtime type.
    /// </summary>
    public void Build(CreateCheckSheetPanel panel, InstrumentObject instrument, CheckSheetScriptable scriptable)
    {
        this.scriptable = scriptable;
        this.panel = panel;
        itemsToRetain.Clear();

        panel.linkedObject = instrument;
        Util.DestroyChildren(panel.buildPoint);

        //Build instrument fields
        foreach (CheckSheetTableRow scriptableRowSet in scriptable.rowSets)
        {
            if (scriptableRowSet is CheckSheetSigningUser userSet)
            {
                HorizontalLayoutGroup columnInstance = Object.Instantiate(panel.columnTemplate, panel.buildPoint);
                VerticalLayoutGroup rowInstance = Object.Instantiate(panel.rowTemplate, columnInstance.transform);

                // Sets with a witness or third party get the ck conductee prefab, which Populate
                // and ConvertToRealmObject find as ChecksheetConductee; others get the ha
                // conductee.
                if(userSet.includeWitness || userSet.includeThirdParty)
                {
                    Object.Instantiate(panel.ckConductee, rowInstance.transform).Set(userSet);
                }
                else
                {
                    Object.Instantiate(panel.haConductee, rowInstance.transform).Set(userSet);
                }                            

                // Skips the type checks below, since a signing-user set needs nothing more.
                continue;
            }
            if (scriptableRowSet is CheckSheetTable_PropertyDescriptor descriptorSet)
            {
                // Elements are split across two rows, with the first row getting the larger half;
                // for 5 elements hasExtra is true and evenNumber is ceil(2.5) = 3, so indices 0–2
                // go to the first row and 3–4 to the second, and for 4 elements evenNumber is 2
                // with no padding.
                bool hasExtra = descriptorSet.elements.Count % 2 != 0;
                int evenNumber = Mathf.CeilToInt(descriptorSet.elements.Count / 2f);
                //build a new row
                HorizontalLayoutGroup columnInstance = Object.Instantiate(panel.columnTemplate, panel.buildPoint);
                VerticalLayoutGroup rowInstance = Object.Instantiate(panel.rowTemplate, columnInstance.transform);
                VerticalLayoutGroup rowInstance2 = null;
                // Mobile builds use one row for every element, so rowInstance2 stays null and is
                // only touched when not on mobile.
                if (!Constants.mobileBuild)
                {
                    rowInstance2 = Object.Instantiate(panel.rowTemplate, columnInstance.transform);
                }

                for (int i = 0; i < descriptorSet.elements.Count; i++) //add two items to each new row
                {
                    PropertyDescriptor pdElement = descriptorSet.elements[i];

                    UIBuildableElement element;
                    if (Constants.mobileBuild || i < evenNumber)
                    {
                        element = Object.Instantiate(panel.buildElement, rowInstance.transform);
                    } else
                    {
                        element = Object.Instantiate(panel.buildElement, rowInstance2.transform);
                    }
                    // Looks the value up on the instrument's runtime type by the descriptor's
                    // name; a missing property or null value leaves the field empty.
                    PropertyInfo property = instrument.GetType().GetProperty(pdElement.ReflectedPropertyName);

                    string fieldText = null;

                    if (property != null)
                    {
                        fieldText = property.GetValue(instrument)?.ToString();
                    }
                    // Date inputs always start at today's date, replacing any instrument value.
                    if (pdElement.InputType == CheckSheetScriptable.InputType.Date)
                    {
                        fieldText = DateTime.Now.ToShortDateString();
                    }

                    element.Set(pdElement, fieldText);
                }

                //Add an invisible element to make sure this matches the model
                if (hasExtra && !Constants.mobileBuild)
                {
                    // Placeholder that pads the second row to the same count as the first; its
                    // children are hidden and its UIBuildableElement is destroyed so that, once
                    // the deferred destroy completes, later element searches skip it.
                    var element = Object.Instantiate(panel.buildElement, rowInstance2.transform);
                    foreach (Transform child in element.transform)
                        child.gameObject.SetActive(false);
                    Object.Destroy(element.GetComponent<UIBuildableElement>());
                }

                //Build the subsection table
                inplayCheckListBuildPoint = Object.Instantiate(panel.subsectionChecklist, panel.buildPoint.transform);
            }
            else if (scriptableRowSet is CheckSheetSwitchSet switchSet)
            {
                BuilderHASwitch switchInstance = Object.Instantiate(panel.haSwitch, inplayCheckListBuildPoint);
                // Pressing the switch rebuilds the checklist for the chosen value.
                switchInstance.onButtonPress += PopulateCheckList; //standin for arrow function
                // Switch and header are retained so PopulateCheckList does not destroy them.
                itemsToRetain.Add(switchInstance.transform);

                Transform headerInstance = Object.Instantiate(panel.haHeader, inplayCheckListBuildPoint);
                itemsToRetain.Add(headerInstance);

                // The checklist starts out showing the ex_I elements.
                PopulateCheckList(CheckSheetScriptable.SwitchValue.ex_I);
                // Recomputes layout sizes immediately instead of waiting for the next layout pass.
                LayoutRebuilder.ForceRebuildLayoutImmediate(panel.GetComponentInChildren<RectTransform>()); //with frequent data refreshes this is required
            }
            else if (scriptableRowSet is CheckSheetSingleSet singleSet)
            {
                // A single set adds a subheading, column titles, then one column per element.
                Object.Instantiate(panel.subheading, inplayCheckListBuildPoint.transform).Set(singleSet.title);
                Object.Instantiate(panel.haColumnTitles, inplayCheckListBuildPoint.transform);

                foreach (var element in singleSet.elements)
                {
                    Object.Instantiate(panel.haColumn, inplayCheckListBuildPoint.transform).Set(element);
                }
            }
            else if(scriptableRowSet is CheckSheetInspectionGroup windowSet)
            {
                Object.Instantiate(panel.ckColumnHeader, inplayCheckListBuildPoint.transform).Set(windowSet);

                for (int i = 0; i < windowSet.inspectionGroupElements.Count; i++) 
                {
                    var element = windowSet.inspectionGroupElements[i];
                    // Inspection rows are numbered from 1.
                    Object.Instantiate(panel.ckColumnContent, inplayCheckListBuildPoint.transform).Set(element, i + 1); 
                }
            }
        }
    }

    /// <summary>
    /// If we have a switch in the route then we populate the switch that was selected via a ButtonClick
    /// </summary>
    /// <param name="switchValue"></param>
    public void PopulateCheckList(CheckSheetScriptable.SwitchValue switchValue)
    {
        // Clears everything but the retained switch and header, then adds the rows listed for this
        // switch value; elements of any other row type are skipped.
        DestroyChildrenExceptRetained(inplayCheckListBuildPoint);

        foreach (CheckSheetTableRow element in scriptable.getSwitchSet.elementsBySwitchSet[switchValue])
        {
            if(element is CheckSheetTableRowTitle title)
            {
                Object.Instantiate(panel.subheading, inplayCheckListBuildPoint.transform).Set(title.title);
            }
            else if (element is CheckSheetTable_DetailCloseVisual detailClose)
            {
                // A detail-close row adds one column per field.
                foreach (var elementField in detailClose.elements)
                {
                    Object.Instantiate(panel.haColumn, inplayCheckListBuildPoint.transform).Set(elementField);
                }
            }
            else if (element is CheckSheetTableElement tableElement)
            {
                Object.Instantiate(panel.haColumn, inplayCheckListBuildPoint.transform).Set(tableElement);
            }
        }
    }
    /// <summary>
    /// Object.Destroy is deferred to the end of the frame, so children are deactivated first to
    /// keep them out of GetComponentsInChildren during the same frame.
    /// </summary>
    public void DestroyChildrenExceptRetained(Transform parent)
    {
        // Children are compared by reference against itemsToRetain.
        foreach (Transform child in parent)
        {
            if (!itemsToRetain.Contains(child))
            {
                child.gameObject.SetActive(false);
                Object.Destroy(child.gameObject);
            }
        }
    }

    /// <summary>
    /// Maps each element's reflected property name to the element; with duplicate names the last
    /// element found wins.
    /// </summary>
    private Dictionary<string, UIBuildableElement> BuildElementDictionary(UIBuildableElement[] buildableElements)
    {
        Dictionary<string, UIBuildableElement> dict = new Dictionary<string, UIBuildableElement>();

        foreach (UIBuildableElement element in buildableElements)
        {
            dict[element.property.ReflectedPropertyName] = element;
        }

        return dict;
    }

    /// <summary>
    /// This will populate any object with the Populate Dictionary method.
    /// </summary>
    /// <param name="checkSheet"></param>
    public void Populate(ICheckSheetCommonObject checkSheet)
    {
        currentID = checkSheet.ID;
        UIBuildableElement[] buildableElements = panel.buildPoint.GetComponentsInChildren<UIBuildableElement>();

        Dictionary<string, UIBuildableElement> elementDictionary = BuildElementDictionary(buildableElements);

        BuilderConductee conductee = panel.buildPoint.GetComponentInChildren<BuilderConductee>();

        if (conductee != null)
        {
            // Conductee prefabs read the signer and date from the record.
            conductee.Set(checkSheet.baseData.calibrationConductedBy,checkSheet.Date);
        }


        ChecksheetConductee checksheetConductee = panel.buildPoint.GetComponentInChildren<ChecksheetConductee>();
        if(checksheetConductee != null)
        {
            checksheetConductee.Set(checkSheet);
        }

        PopulateBaseDataIntoUI(checkSheet, elementDictionary);

        if (checkSheet is CheckSheetHazardousArea HA)
        {
            // The switch is restored before columns are gathered. If that repopulates the
            // checklist, the replaced columns are already inactive, and GetComponentsInChildren
            // skips inactive objects by default, so only the new columns are returned.
            panel.buildPoint.GetComponentInChildren<BuilderHASwitch>().ButtonClick(HA.checkSheetSwitchValue);

            var tableElements = panel.buildPoint.GetComponentsInChildren<BuilderHAColumn>();
            for (int i = 0; i < tableElements.Length; i++) 
            {
                // Pairs columns with saved values by index, so the saved list needs at least as
                // many entries as columns found; with 3 columns and 2 saved values, index 2 throws
                // ArgumentOutOfRangeException.
                tableElements[i].Set(HA.columnValues[i]); //position is important for columns
            }
        }
        else if (checkSheet is CheckSheetLoop LP)
        {
            var tableElements = panel.buildPoint.GetComponentsInChildren<BuilderHAColumn>();
            for (int i = 0; i < tableElements.Length; i++)
            {
                tableElements[i].Set(LP.columnValues[i]); //position is important for columns
            }
        }
        else if (checkSheet is CheckSheetWindowPair WP)
        {
            // Window pairs use content rows instead of HA columns, with the same positional
            // pairing.
            var tableElements = panel.buildPoint.GetComponentsInChildren<ChecksheetColumnContent>();
            for (int i = 0; i < tableElements.Length; i++)
            {
                tableElements[i].Set(WP.columnValues[i]); //position is important for columns
            }
        }
    }

    /// <summary>
    /// Writes each public instance property of baseData into the element of the same name as text;
    /// properties with no element are ignored, and null values are passed as null.
    /// </summary>
    private void PopulateBaseDataIntoUI (ICheckSheetCommonObject common, Dictionary<string, UIBuildableElement> elementDictionary)
    {
        foreach (PropertyInfo prop in common.baseData.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            object value = prop.GetValue(common.baseData);

            if (elementDictionary.TryGetValue(prop.Name, out UIBuildableElement element))
            {
                element.Set(element.property, value != null ? value.ToString() : null);
            }
        }
    }

    /// <summary>
    /// Same name matching over the record's own properties, logging every value and every property
    /// without a matching element.
    /// </summary>
    private void PopulateElements(ICheckSheetCommonObject checkSheet, Dictionary<string, UIBuildableElement> elementDictionary)
    {
        foreach (PropertyInfo prop in checkSheet.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            object value = prop.GetValue(checkSheet);
            Debug.Log($"Property: {prop.Name}, Value: {value}");

            if (elementDictionary.TryGetValue(prop.Name, out UIBuildableElement element))
            {
                element.Set(element.property, value != null ? value.ToString() : null);
                Debug.LogError("!" + value);
            }
            else
            {
                Debug.LogError("No match when trying to populate: " + prop.Name);
            }
        }
    }


    /// <summary>
    /// Creates a new record with fresh base data. T must be the type CreateRealmObjectInstance
    /// returns, or the final cast throws InvalidCastException.
    /// </summary>
    public virtual T ConvertToRealmObject<T>() where T : RealmObject, new()
    {
        var checkSheet = (ICheckSheetCommonObject)CreateRealmObjectInstance();
        checkSheet.baseData = new ChecksheetBaseData();

        UIBuildableElement[] buildableElements = panel.buildPoint.GetComponentsInChildren<UIBuildableElement>();

        // Default date, which a Date element or a conductee overwrites.
        checkSheet.baseData.date = DateTimeOffset.Now;
        foreach (var buildable in buildableElements)
        {
            string propertyName = buildable.property.ReflectedPropertyName;

            PropertyInfo prop = checkSheet.baseData.GetType().GetProperty(propertyName);
            if (prop is not null)
            {
                if(buildable.property.InputType == CheckSheetScriptable.InputType.Date)
                {
                    // Date fields are parsed into a DateTimeOffset. Every other matched property
                    // receives the raw text, so it must accept a string, or SetValue throws
                    // ArgumentException.
                    prop.SetValue(checkSheet.baseData, Util.ParseOffsetDate(buildable.inputField.text));
                } else
                {
                    prop.SetValue(checkSheet.baseData, buildable.inputField.text);
                }
                
            }
            else
            {
                Debug.LogWarning($"No property named '{propertyName}' found on CheckSheetHazardousArea.");
            }
        }

        BuilderConductee conductee = panel.buildPoint.GetComponentInChildren<BuilderConductee>();

        if (conductee != null)
        {
            // A conductee's signer and date replace the values taken from elements; if both
            // conductee kinds exist, ChecksheetConductee wins because it is applied last.
            checkSheet.baseData.calibrationConductedBy = Util.Get(conductee.conducteeDropdown);
            checkSheet.baseData.date = Util.ParseOffsetDate(conductee.timeSet.text);
        }

        ChecksheetConductee checksheetConductee = panel.buildPoint.GetComponentInChildren<ChecksheetConductee>();
        if (checksheetConductee != null)
        {
            checkSheet.baseData.calibrationConductedBy = Util.Get(checksheetConductee.conducteeDropdown);
            checkSheet.baseData.date = Util.ParseOffsetDate(checksheetConductee.timeSet.text);

            if(checkSheet is CheckSheetWindowPair WP)
            {
                // Window pairs also store the witness and third-party signees.
                WP.signeeWitness = checksheetConductee.WitnessToRealmObject();
                WP.signeeThirdPartyInspector = checksheetConductee.ThirdPartyToRealmObject();
            }
        }

        if (checkSheet is CheckSheetHazardousArea HA)
        {
            // Saves the switch position so Populate can restore it before refilling columns.
            HA.checkSheetSwitchValue = panel.buildPoint.GetComponentInChildren<BuilderHASwitch>().currentValue;

            var columnValues = panel.buildPoint.GetComponentsInChildren<BuilderHAColumn>();
            
            // Columns are appended in hierarchy order, which is the order Populate relies on to
            // restore them by index.
            foreach (var tableElement in columnValues) 
            {
                var columnQueried = tableElement.ToRealmObject();
                HA.columnValues.Add(columnQueried);
                Debug.Log(columnQueried.commentInputField);
            }

        }
        else if(checkSheet is CheckSheetLoop LP)
        {
            var columnValues = panel.buildPoint.GetComponentsInChildren<BuilderHAColumn>();
            foreach (var tableElement in columnValues)
            {
                var columnQueried = tableElement.ToRealmObject();
                LP.columnValues.Add(columnQueried);
                Debug.Log(columnQueried.commentInputField);
            }
        }
        else if (checkSheet is CheckSheetWindowPair WPair)
        {
            var columnValues = panel.buildPoint.GetComponentsInChildren<ChecksheetColumnContent>();
            foreach (var tableElement in columnValues)
            {
                var columnQueried = tableElement.ToRealmObject();
                WPair.columnValues.Add(columnQueried);
            }
            WPair.sheetType = Constants.runtimeWrite;
        }

        return (T)checkSheet;
    }

}



/// <summary>
/// Builds any record type that has a parameterless constructor, with no dedicated subclass needed.
/// </summary>
public class CheckSheetBuildableGeneric<T> : CheckSheetBuildable, ICheckSheet where T : RealmObject, new()
{
    public override RealmObject CreateRealmObjectInstance()
    {
        return new T();
    }
}
/// <summary>
/// Builds hazardous-area records.
/// </summary>
public class CheckSheetBuildableHazard : CheckSheetBuildable, ICheckSheet
{
    public override RealmObject CreateRealmObjectInstance()
    {
        return new CheckSheetHazardousArea();
    }

    public string HumanReadableName()
    {
        return "HA SHEET";
    }
}

/// <summary>
/// Builds loop records.
/// </summary>
public class CheckSheetBuildableLoop : CheckSheetBuildable, ICheckSheet
{
    public override RealmObject CreateRealmObjectInstance()
    {
        return new CheckSheetLoop();
    }

    public string HumanReadableName()
    {
        return "LOOP SHEET";
    }
}

/*
 * Extension methods that replace a CheckSheetScriptable's rowSets with a fixed hazardous-area or
 * loop template built in code. Each builder lists rows in the order a sheet shows them: a field
 * block from Fields, then the checks, then the sign-off. The hazard sheet keeps its checks in a
 * switch set with one list per protection type. The loop sheet keeps its checks in one single set
 * and adds a fixed method text. The private helpers only build field descriptors and check
 * elements.
 */
using System.Collections.Generic;
using InputType = CheckSheetScriptable.InputType;
using SwitchValue = CheckSheetScriptable.SwitchValue;

/// <summary>
/// Fills the hazardous-area and loop templates' rows: the equipment fields (named after
/// ChecksheetBaseData's properties), the checks and the sign-off.
/// </summary>
public static class CheckSheetScriptableEx
{
    public static void BuildForHazard(this CheckSheetScriptable scriptable)
    {
        // Assigning a new list discards any rows the scriptable already had; nothing is merged.
        scriptable.rowSets = new List<CheckSheetTableRow>()
        {
            Fields("Equipment", ("Tag", "tagIdentifier"), ("Location", "location"), ("Area classification", "areaClassification"),
                ("Manufacturer", "manufacturer"), ("Model", "model"), ("Serial number", "serialNumber"),
                ("Type of protection", "typeOfProtection"), ("Gas group", "dustGasGroup"), ("Temperature class", "temperatureClass"), ("Date", "date")),
            new CheckSheetSwitchSet()
            {
                elementsBySwitchSet =
                {
                    [SwitchValue.ex_I] = Checks("Ex i: intrinsic safety", "Barrier or isolator matches the drawing", "Cable screens earthed at one end", "Certificate label readable"),
                    [SwitchValue.ex_ID] = Checks("Ex iD: intrinsic safety, dust", "No dust build-up on the enclosure", "Cable glands tight and sealed", "Certificate label readable"),
                    [SwitchValue.ex_NL] = Checks("Ex nL: energy limited", "Enclosure undamaged", "Terminals tight", "Certificate label readable"),
                },
            },
            new CheckSheetSigningUser() { showSigningUserBox = true, showDate = true },
        };
    }

    /// <summary>
    /// The loop checks do not depend on a protection type, so they go in a single set rather than a
    /// switch set.
    /// </summary>
    public static void BuildForLoop(this CheckSheetScriptable scriptable)
    {
        scriptable.rowSets = new List<CheckSheetTableRow>()
        {
            Fields("Loop", ("Tag", "tagIdentifier"), ("Location", "location"), ("Manufacturer", "manufacturer"),
                ("Model", "model"), ("Cable number", "cableNumber"), ("Date", "date")),
            new CheckSheetSingleSet()
            {
                title = "Loop checks",
                elements = { Check("Wiring matches the loop drawing"), Check("Signal reaches the control system"), Check("Alarm raised at the set point") },
            },
            new CheckSheetInspectionChecksDetail() { title = "Method", content = "Signal injected at the field device and read at the control system." },
            new CheckSheetSigningUser() { showSigningUserBox = true, showDate = true },
        };
    }

    /// <summary>
    /// A block of fields; "date" takes a date, the others text.
    /// </summary>
    private static CheckSheetTable_PropertyDescriptor Fields(string title, params (string name, string property)[] fields)
    {
        var row = new CheckSheetTable_PropertyDescriptor() { title = title };
        // Fields keep the order of the arguments, and that is the order the block lists them.
        foreach (var (name, property) in fields)
        {
            // The match is exact and case-sensitive, so ("Date", "date") gets a date input, while
            // a property written "Date" would get a text box.
            row.elements.Add(new PropertyDescriptor()
            {
                HumanReadableName = name,
                ReflectedPropertyName = property,
                InputType = property == "date" ? InputType.Date : InputType.TMP_InputBox,
            });
        }
        return row;
    }

    /// <summary>
    /// A titled list: the first two checks grouped, the last on its own.
    /// </summary>
    private static List<CheckSheetTableRow> Checks(string title, string first, string second, string last)
    {
        // For the "Ex nL" call this gives three rows: the title, a grouped row with "Enclosure
        // undamaged" and "Terminals tight", then "Certificate label readable" on its own.
        return new List<CheckSheetTableRow>()
        {
            new CheckSheetTableRowTitle() { title = title },
            new CheckSheetTable_DetailCloseVisual() { elements = { Check(first), Check(second) } },
            Check(last),
        };
    }

    /// <summary>
    /// Only the text is set here; the result and comment belong to the filled row stored for a
    /// sheet, not to the template element.
    /// </summary>
    private static CheckSheetTableElement Check(string description)
    {
        return new CheckSheetTableElement() { description = description };
    }
}

using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;

/// <summary>
/// A group of inspections of a generic sheet with its column headers and layout flags.
/// </summary>
[IncludeMyAttributes]
[Serializable]
public class CheckSheetInspectionGroup : CheckSheetTableRow
{
    public bool showNumbering;
    public bool showPassFailNA;
    public bool customHeaderValues;
    public List<string> headerValues = new List<string>();
    public List<CheckSheetInspectionElement> inspectionGroupElements = new List<CheckSheetInspectionElement>();

    /// <summary>
    /// Turns the rows text of an imported inspection set, one inspection a line, into
    /// inspectionGroupElements; blank lines are skipped.
    /// </summary>
    public void CreateElements(string rows)
    {
        foreach (string line in rows.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
        {
            if (line.Trim().Length > 0)
            {
                inspectionGroupElements.Add(new CheckSheetInspectionElement() { inspection = line.Trim() });
            }
        }
    }
}

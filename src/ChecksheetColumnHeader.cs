using TMPro;
using UnityEngine;

/// <summary>
/// Header above the sheet rows that matches the row layout to the group settings.
/// </summary>
public class ChecksheetColumnHeader : MonoBehaviour
{
    [SerializeField] private GameObject number;
    [SerializeField] private GameObject passFallNA;
    [SerializeField] private TMP_Text columnTitle1;
    [SerializeField] private TMP_Text columnTitle2;

    /// <summary>
    /// Set the columns header base configuration
    /// </summary>
    /// <param name="hasNumbering">whether or not the column should show numbering</param>
    /// <param name="hasPassFailNA">whether or not the column should show a pass/fail/na option, with 2 editable text columns otherwise</param>
    public void Set(bool hasNumbering, bool hasPassFailNA)
    {
        number.SetActive(hasNumbering);
        passFallNA.SetActive(hasPassFailNA);
    }

    /// <summary>
    /// Set the columns header
    /// </summary>
    internal void Set(CheckSheetInspectionGroup group)
    {
        // try update header titles
        if (group.customHeaderValues)
        {
            // Needs at least two header values whenever custom headers are on, or indexing throws.
            columnTitle1.text = group.headerValues[0];
            columnTitle2.text = group.headerValues[1];
        }
        
        // Titles stay as before when custom headers are off, but visibility is always reset.
        number.SetActive(group.showNumbering);
        passFallNA.SetActive(group.showPassFailNA);
    }
}

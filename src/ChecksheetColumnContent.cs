using TMPro;
using UnityEngine;

/// <summary>
/// One row of the sheet grid, read from and written back to a DataColumn.
/// </summary>
public class ChecksheetColumnContent : MonoBehaviour
{
    [SerializeField] private TMP_Text number;
    [SerializeField] private TMP_Text inspectionBlurb;
    [SerializeField] private TMP_InputField remarks;
    [SerializeField] private UIBuildableSwitchButton failPassNA;

    /// <summary>
    /// Set the fixed inspection constant (inspectionBlurb)
    /// </summary>
    /// <param name="e">The prefabbed inspection</param>
    /// <param name="number">What number inspection is it</param>
    public void Set(CheckSheetInspectionElement e,int number)
    {
        // Shows a 1-based or 0-based number exactly as passed, so 3 becomes "3.".
        this.number.text = number + ".";
        inspectionBlurb.text = e.inspection;
    }

    /// <summary>
    /// Set the variable inspection constant (inspectionBlurb)
    /// </summary>
    /// <param name="c">The inspection containing the inspectionBlurb and remarks</param>
    public void Set(DataColumn c)
    {
        // A stored row has no number, so the number label keeps whatever it showed before.
        inspectionBlurb.text = c.row1;
        remarks.text = c.row2;
        // row3 carries the pass, fail or NA choice as text, so the switch button must accept those
        // stored strings.
        failPassNA.SetValue(c.row3);
    }

    internal DataColumn ToRealmObject()
    {
        // Always makes a new record with a new id, so saving twice gives two separate rows.
        return new DataColumn()
        {
            row1 = inspectionBlurb.text,
            row2 = remarks.text,
            row3 = failPassNA.GetValue()
        };
    }
}

using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The radios under this object that share one familyID, read and set as one value or as
/// name/"True"/"False" pairs.
/// </summary>
public class PrintStickerRadioFamily : MonoBehaviour
{
    public string familyID;

    /// <summary>
    /// Picks the radio with that value and clears the others.
    /// </summary>
    public void SetSelectedValue(string value)
    {
        foreach (PrintStickerRadio radio in GetPrintStickerRadios())
        {
            radio.Select(radio.Value == value);
        }
    }

    /// <summary>
    /// Sets each check box named in the dictionary to its "True"/"False" value.
    /// </summary>
    public void SetValuesFromDictionary(Dictionary<string, string> values)
    {
        foreach (PrintStickerRadio radio in GetPrintStickerRadios())
        {
            if (values.TryGetValue(radio.Value, out string value))
            {
                radio.Select(value == "True");
            }
        }
    }

    /// <summary>
    /// The value of the selected radio, or null.
    /// </summary>
    public string GetSelectValue()
    {
        return GetPrintStickerRadios().FirstOrDefault(r => r.Selected)?.Value;
    }

    public IEnumerable<(string, string)> GetSelectValueSets()
    {
        return GetPrintStickerRadios().Select(r => (r.Value, r.Selected.ToString())).ToList();
    }

    public IEnumerable<PrintStickerRadio> GetPrintStickerRadios()
    {
        return GetComponentsInChildren<PrintStickerRadio>().Where(r => r.familyID == familyID).ToList();
    }
}

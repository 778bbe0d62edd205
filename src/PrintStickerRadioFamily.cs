using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The radios under this object that share one familyID, read and set as one value or as
/// name/"True"/"False" pairs.
/// </summary>
public class PrintStickerRadioFamily : MonoBehaviour
{
    public string familyID;

    public void SetSelectedValue(string value)
    {
        throw new NotImplementedException();
    }

    public void SetValuesFromDictionary(Dictionary<string, string> values)
    {
        throw new NotImplementedException();
    }

    public string GetSelectValue()
    {
        throw new NotImplementedException();
    }

    public IEnumerable<(string, string)> GetSelectValueSets()
    {
        throw new NotImplementedException();
    }

    public IEnumerable<PrintStickerRadio> GetPrintStickerRadios()
    {
        throw new NotImplementedException();
    }
}

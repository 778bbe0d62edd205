using System;
using TMPro;

/// <summary>
/// One entry of the export wizard's list: a client, site, plant or calibration.
/// </summary>
public class FilesRadioButton : PrintStickerRadio
{
    public event Action OnClickEvent;
    public TMP_Text content;

    /// <summary>
    /// Shows a client; returns the family it belongs to. SetSite and SetPlant do the same.
    /// </summary>
    public string SetClient(string value, string label)
    {
        throw new NotImplementedException();
    }

    public string SetSite(string value, string label)
    {
        throw new NotImplementedException();
    }

    public string SetPlant(string value, string label)
    {
        throw new NotImplementedException();
    }

    public string Set(InstrumentObject instrument, ICalibrationDataObject calibration, string label)
    {
        throw new NotImplementedException();
    }
}

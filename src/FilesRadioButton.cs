using System;
using TMPro;

/// <summary>
/// One entry of the export wizard's list: a client, site, plant or calibration, or one of its
/// output options. It is a check box; a click also raises OnClickEvent.
/// </summary>
public class FilesRadioButton : PrintStickerRadio
{
    public event Action OnClickEvent;
    public TMP_Text content;
    public InstrumentObject instrument;
    public ICalibrationDataObject calibration;

    protected override bool IsCheckBox => true;

    protected override void OnClicked()
    {
        OnClickEvent?.Invoke();
    }

    /// <summary>
    /// Shows a client; returns the family it belongs to. SetSite and SetPlant do the same.
    /// </summary>
    public string SetClient(string value, string label)
    {
        return Set("Client", value, label);
    }

    public string SetSite(string value, string label)
    {
        return Set("Site", value, label);
    }

    public string SetPlant(string value, string label)
    {
        return Set("Plant", value, label);
    }

    public string Set(InstrumentObject instrument, ICalibrationDataObject calibration, string label)
    {
        this.instrument = instrument;
        this.calibration = calibration;
        return Set("Calibration", calibration.ID.ToString(), label);
    }

    string Set(string family, string value, string label)
    {
        familyID = family;
        Value = value;
        name = content.text = label;
        return family;
    }
}

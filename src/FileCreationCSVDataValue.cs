using System;
using System.Collections.Generic;

/// <summary>
/// One exportable field: its key and its column title.
/// </summary>
[Serializable]
public class FileCreationCSVDataValue
{
    public string fieldValue;
    public string humanReadable;

    /// <summary>
    /// The field's values for a calibration (which may be null) of the instrument.
    /// </summary>
    public List<string> GetCSVValue(ICalibrationDataObject data, InstrumentObject instrument)
    {
        throw new NotImplementedException();
    }
}

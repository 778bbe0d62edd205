using System;
using System.Collections.Generic;

/// <summary>
/// One exportable field: its key, its column title and the record it is read from.
/// </summary>
[Serializable]
public class FileCreationCSVDataValue
{
    public string fieldValue;
    public string humanReadable;
    public UICSVCelloutput.ExportTypes source;

    /// <summary>
    /// The field's values for a calibration (which may be null) of the instrument; empty when
    /// the record is missing or has no value.
    /// </summary>
    public List<string> GetCSVValue(ICalibrationDataObject data, InstrumentObject instrument)
    {
        IExportableData record = source == UICSVCelloutput.ExportTypes.instrumentObject ? instrument : data;
        string value = record?.GetFieldValue(fieldValue);
        return value == null ? new List<string>() : new List<string>() { value };
    }
}

using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Defines the export CSV: its columns, its header and one line per calibration.
/// </summary>
public class UICSVCelloutput : MonoBehaviour
{
    public enum ExportTypes { instrumentObject, calibrationObject }

    public List<FileCreationCSVDataValue> columns = new List<FileCreationCSVDataValue>();

    public List<string> headerTagsTitles => columns.Select(c => c.humanReadable).ToList();

    /// <summary>
    /// One cell per column; a field with several values joins them with ';'.
    /// </summary>
    public List<string> CreateLine(ICalibrationDataObject calibration, InstrumentObject instrument)
    {
        return columns.Select(c => string.Join(";", c.GetCSVValue(calibration, instrument))).ToList();
    }
}

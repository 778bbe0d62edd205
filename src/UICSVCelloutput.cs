using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Defines the export CSV: its header and one line per calibration.
/// </summary>
public class UICSVCelloutput : MonoBehaviour
{
    public enum ExportTypes { instrumentObject, calibrationObject }

    public List<string> headerTagsTitles = new List<string>();

    public List<string> CreateLine(ICalibrationDataObject calibration, InstrumentObject instrument)
    {
        throw new NotImplementedException();
    }
}

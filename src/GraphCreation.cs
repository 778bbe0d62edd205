using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the rows of test points for the calibration type shown and reads them back as records.
/// </summary>
public class GraphCreation : MonoBehaviour
{
    [SerializeField] private Transform buildPoint;
    [SerializeField] private GraphRowTransmitter transmitterRow;
    [SerializeField] private GraphRowControlValve controlValveRow;
    [SerializeField] private GraphRowDigitalSwitch digitalSwitchRow;

    /// <summary>
    /// Builds blank rows for a new calibration of that type.
    /// </summary>
    public void Set(CalibrationModesTypes mode)
    {
        throw new NotImplementedException();
    }

    public void Set(TransmitterCalibrationDataObject calibration)
    {
        throw new NotImplementedException();
    }

    public void Set(ControlValveCalibrationDataObject calibration)
    {
        throw new NotImplementedException();
    }

    public void Set(DigitalSwitchCalibrationDataObject calibration)
    {
        throw new NotImplementedException();
    }

    public IList<GraphRowTransmitterDataObject> ReadAsTransmitterObject()
    {
        throw new NotImplementedException();
    }

    public IList<GraphRowControlValveDataObject> ReadAsControlValveObject()
    {
        throw new NotImplementedException();
    }

    public IList<GraphRowDigitalSwitchDataObject> ReadAsDigitalSwitchObject()
    {
        throw new NotImplementedException();
    }
}

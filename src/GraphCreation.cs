using System.Collections.Generic;
using System.Linq;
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
    /// Builds blank rows for a new calibration of that type, one per calibration point, their
    /// input percentages spread evenly from 0 to 100. Without an input range the percentages are
    /// left for the technician to type.
    /// </summary>
    public void Set(CalibrationModesTypes mode)
    {
        Clear();
        int points = Constants.readWrite.CalibrationPoints;
        bool blank = Constants.readWrite.inputSignalRange == 0;
        for (int i = 0; i < points; i++)
        {
            float percentage = points > 1 ? i * 100f / (points - 1) : 0;
            if (mode == CalibrationModesTypes.transmitter)
            {
                GraphRowTransmitter row = Instantiate(transmitterRow, buildPoint);
                if (blank) row.SetBlank(); else row.Set(percentage);
            }
            else if (mode == CalibrationModesTypes.controlValve)
            {
                GraphRowControlValve row = Instantiate(controlValveRow, buildPoint);
                if (blank) row.SetBlank(); else row.Set(percentage);
            }
            else if (mode == CalibrationModesTypes.digitalSwitch)
            {
                Instantiate(digitalSwitchRow, buildPoint).Set();
            }
        }
    }

    public void Set(TransmitterCalibrationDataObject calibration)
    {
        Clear();
        foreach (GraphRowTransmitterDataObject item in calibration.values)
        {
            Instantiate(transmitterRow, buildPoint).Set(item);
        }
    }

    public void Set(ControlValveCalibrationDataObject calibration)
    {
        Clear();
        foreach (GraphRowControlValveDataObject item in calibration.values)
        {
            Instantiate(controlValveRow, buildPoint).Set(item);
        }
    }

    /// <summary>
    /// The stored states are shown first, then the row is made live as a new one is.
    /// </summary>
    public void Set(DigitalSwitchCalibrationDataObject calibration)
    {
        Clear();
        foreach (GraphRowDigitalSwitchDataObject item in calibration.values)
        {
            GraphRowDigitalSwitch row = Instantiate(digitalSwitchRow, buildPoint);
            row.Set(item);
            row.Set();
        }
    }

    public IList<GraphRowTransmitterDataObject> ReadAsTransmitterObject()
    {
        return Rows<GraphRowTransmitter>().Select(r => new GraphRowTransmitterDataObject(r)).ToList();
    }

    public IList<GraphRowControlValveDataObject> ReadAsControlValveObject()
    {
        return Rows<GraphRowControlValve>().Select(r => new GraphRowControlValveDataObject(r)).ToList();
    }

    public IList<GraphRowDigitalSwitchDataObject> ReadAsDigitalSwitchObject()
    {
        return Rows<GraphRowDigitalSwitch>().Select(r => new GraphRowDigitalSwitchDataObject(r)).ToList();
    }

    /// <summary>
    /// Rescores every row, as when the maximum permissible error changes.
    /// </summary>
    public void QueryMaxError()
    {
        foreach (GraphRow row in Rows<GraphRow>())
        {
            row.QueryMaxError();
        }
    }

    /// <summary>
    /// Sets every digital switch row to the states that pass and scores it (a row whose toggles
    /// were already there raises no change).
    /// </summary>
    public void SetPassing()
    {
        foreach (GraphRowDigitalSwitch row in Rows<GraphRowDigitalSwitch>())
        {
            row.SetPassing();
            row.Evaluate();
        }
    }

    private IEnumerable<T> Rows<T>() where T : GraphRow
    {
        return buildPoint.GetComponentsInChildren<T>(true);
    }

    /// <summary>
    /// Removes the rows at once, so they neither linger in a read nor take option changes.
    /// </summary>
    private void Clear()
    {
        Util.DestroyChildren(buildPoint, true);
    }
}

/// <summary>
/// A calibration record of any type; the shared fields live in baseObject.
/// </summary>
public interface ICalibrationDataObject : IDataObject, IExportableData
{
    BaseCalibrationDataObject baseObject { get; }

    CalibrationModesTypes GetCalibrationType { get; }
}

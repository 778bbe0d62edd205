/// <summary>
/// A calibration record of any type; the shared fields live in baseObject.
/// </summary>
public interface ICalibrationDataObject : IDataObject, IExportableData
{
    BaseCalibrationDataObject baseObject { get; }

    CalibrationModesTypes GetCalibrationType { get; }

    string GetHumanReadableCalibrationType { get; }

    InstrumentObject parentInstrument { get; set; }

    /// <summary>
    /// Copies the filled calibration screen into this record.
    /// </summary>
    void Set(EquipmentView ui);
}

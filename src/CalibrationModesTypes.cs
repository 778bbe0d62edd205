/// <summary>
/// The kinds of calibration. Stored by index and cast from the equipment code dialog's dropdown
/// index, so the order must not change.
/// </summary>
public enum CalibrationModesTypes
{
    transmitter,
    digitalSwitch,
    controlValve,
    pdf,
}

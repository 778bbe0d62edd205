using System;

/// <summary>
/// The Finalize button of the calibration panel; shows whether the conductor can sign now.
/// </summary>
public class ContextSignCalibrationButton : ContextButton
{
    public void SetSigningState(bool canSign)
    {
        throw new NotImplementedException();
    }
}

using TMPro;
using UnityEngine;

/// <summary>
/// The Finalize button of the calibration panel; shows whether the conductor can sign now with
/// the signature on file, or must draw one first.
/// </summary>
public class ContextSignCalibrationButton : ContextButton
{
    [SerializeField] private TMP_Text label;

    public void SetSigningState(bool canSign)
    {
        label.text = canSign ? "FINALIZE" : "DRAW SIGNATURE";
    }
}

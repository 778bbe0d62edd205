using System;
using UnityEngine;

/// <summary>
/// Shows a short message that fades by itself.
/// </summary>
public class ToastPanel : MonoBehaviour
{
    public enum ToastType { NewCalibrationAdded, ChecksheetAdded, InvalidPDF }

    public static void Toast(ToastType type)
    {
        throw new NotImplementedException();
    }
}

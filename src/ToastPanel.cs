/*
 * Shows one short message at a time through the single instance that Awake registers, so Toast
 * works only once that Awake has run. Each call restarts the hide timer, so a second toast
 * replaces the text and stays up for the full delay.
 */
using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// A short message over the screen that hides itself after a few seconds.
/// </summary>
public class ToastPanel : MonoBehaviour
{
    public enum ToastType { NewCalibrationAdded, ChecksheetAdded, InvalidPDF }

    private static ToastPanel instance;
    [SerializeField] private TMP_Text message;
    [SerializeField] private CanvasGroup canvasGroup;
    [SerializeField] private float seconds = 3;
    private Coroutine hiding;

    void Awake()
    {
        instance = this;
        Util.EnableCanvasGroup(canvasGroup, false);
    }

    public static void Toast(ToastType type)
    {
        // NewCalibrationAdded shows as NEW CALIBRATION ADDED.
        instance.message.text = Util.EnumToReadableName(type);
        Util.EnableCanvasGroup(instance.canvasGroup, true);
        if (instance.hiding != null)
        {
            instance.StopCoroutine(instance.hiding);
        }
        instance.hiding = instance.StartCoroutine(instance.Hide());
    }

    private IEnumerator Hide()
    {
        yield return new WaitForSeconds(seconds);
        Util.EnableCanvasGroup(canvasGroup, false);
    }
}

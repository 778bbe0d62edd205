/*
 * Shows or hides an over-title label by toggling its canvas group, and sets the text when shown.
 */
using UnityEngine;
using TMPro;

public class UITagSearchOvertitle : MonoBehaviour
{
    [SerializeField]
    TMP_Text overTitle;

    [SerializeField]
    CanvasGroup canvasGroup;
    public void Show(string title)
    {
        Util.EnableCanvasGroup(canvasGroup, true);
        overTitle.text = title;
    }
    public void Hide()
    {
        Util.EnableCanvasGroup(canvasGroup, false);
    }
}

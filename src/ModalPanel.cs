/*
 * Shows one shared two-answer dialog: Awake stores the instance and hides the canvas group,
 * ShowModal sets the text, binds both buttons and shows it, and either button hides it before
 * running its action.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A question with two answers; each button is named after its answer while it is shown.
/// </summary>
public class ModalPanel : MonoBehaviour
{
    public static ModalPanel instance;
    [SerializeField] private TMP_Text message;
    [SerializeField] private Button buttonA;
    [SerializeField] private Button buttonB;
    [SerializeField] private CanvasGroup canvasGroup;

    void Awake()
    {
        instance = this;
        Util.EnableCanvasGroup(canvasGroup, false);
    }

    public void ShowModal(string text, string answerA, Action actionA, string answerB, Action actionB)
    {
        message.text = text;
        Bind(buttonA, answerA, actionA);
        Bind(buttonB, answerB, actionB);
        Util.EnableCanvasGroup(canvasGroup, true);
    }

    private void Bind(Button button, string answer, Action action)
    {
        button.gameObject.name = answer;
        // Listeners from an earlier question are removed first, so a click runs only the action of
        // the current one.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() =>
        {
            Util.EnableCanvasGroup(canvasGroup, false);
            action?.Invoke();
        });
    }
}

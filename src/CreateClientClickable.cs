/*
 * Shows a client entry as a button with a delete button and a label, and switches its border,
 * backing colour and text colour between clicked and unclicked looks.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CreateClientClickable : MonoBehaviour
{
    [SerializeField] public Button button;
    [SerializeField] public Button deleteButton;
    [SerializeField] public TMP_Text text;

    [SerializeField] private Color colorBackingClicked;
    [SerializeField] private Color colorBackingNotClicked;
    [SerializeField] private Color colorTextClicked;
    [SerializeField] private Color colorTextNotClicked;

    [SerializeField] private UnityEngine.UI.ProceduralImage.ProceduralImage backing;
    /// <summary>
    /// Clicked draws a border of width 5 and uses the clicked colours; unclicked sets the width to
    /// 0.
    /// </summary>
    public void OnClicked(bool clicked)
    {
        backing.BorderWidth = clicked ? 5 : 0;
        backing.color = clicked ? colorBackingClicked : colorBackingNotClicked;
        text.color = clicked ? colorTextClicked : colorTextNotClicked;
    }
}

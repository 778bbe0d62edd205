using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One instrument of a project being edited.
/// </summary>
public class ProjectTagItem : MonoBehaviour
{
    [SerializeField] private TMP_Text tagText;
    [SerializeField] private Button button;

    /// <summary>
    /// Shows the instrument's tag and returns the button that removes it.
    /// </summary>
    public Button Set(InstrumentObject instrument)
    {
        name = tagText.text = instrument.tagIdentifier;
        return button;
    }
}

/*
 * Adds the clickable Button that ContextOptions wires to ContextSelect.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContextButton : ContextBase
{
    public Button button;

    /// <summary>
    /// When the component is added or reset in the editor, takes the first Button found on it or
    /// its children.
    /// </summary>
    void Reset()
    {
        button = GetComponentInChildren<Button>();
    }
}

using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;

/// <summary>
/// selector for view of this POPOVER REMEMBER! - it's not just about completed calibrations that have been carried out, you also need to be able to view what jobs to complete
/// </summary>
public class UIActionMenuPreviousCalibrationsViewSelect : SerializedMonoBehaviour
{
    public enum ViewSelect { all, calibrationsOnly, checksheetsOnly }
    public ViewSelect viewSelect;
    public Dictionary<ViewSelect, UIActionMenuPreviousCalibrationsViewSelectDataSet> buttonsByViewSelect = new Dictionary<ViewSelect, UIActionMenuPreviousCalibrationsViewSelectDataSet>();
    public Color selectedColor;
    public Color nonSelectedColor;

    public Color selectedFontColor;
    public Color nonSelectedFontColor;

    // structure for actions to trigger on button event
    public delegate void ViewUpdated(ViewSelect v);
    public ViewUpdated OnViewUpdated = (v => { });

    void Awake()
    {
        foreach(KeyValuePair<ViewSelect, UIActionMenuPreviousCalibrationsViewSelectDataSet> entry in this.buttonsByViewSelect)
        {
            // The lambda captures the loop variable; since C# 5 each foreach iteration gets its
            // own copy, so each button reports its own key.
            entry.Value.button.onClick.AddListener(() => this.OnViewUpdated(entry.Key));
        }

        // This is added after the button listeners but runs on every invocation, so any listener
        // added later, such as the list panel's, sees viewSelect already updated.
        this.OnViewUpdated += ViewUpdate;
    }

    public void ViewUpdate(ViewSelect v)
    {
        this.viewSelect = v;
        foreach(KeyValuePair<ViewSelect, UIActionMenuPreviousCalibrationsViewSelectDataSet> entry in this.buttonsByViewSelect)
            ButtonClickable(entry.Value, true);
        // Throws KeyNotFoundException if v has no button in buttonsByViewSelect. The selected
        // button is drawn as non-clickable, with a border of 5 and the selected colours.
        ButtonClickable(this.buttonsByViewSelect[v], false);
    }

    private void ButtonClickable(UIActionMenuPreviousCalibrationsViewSelectDataSet buttonSet, bool clickable)
    {
        buttonSet.backing.BorderWidth = clickable ? 0 : 5;
        buttonSet.backing.color = !clickable ? this.selectedColor: this.nonSelectedColor;
        buttonSet.title.color = !clickable ? this.selectedFontColor : this.nonSelectedFontColor;
    }
}

/// <summary>
/// dataset for fold outs
/// </summary>
[Serializable]
public class UIActionMenuPreviousCalibrationsViewSelectDataSet
{
    public Button button;
    public ProceduralImage backing;
    public TMPro.TMP_Text title;
}

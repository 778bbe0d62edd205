using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tabs that show one named sub-view at a time. The sub-views are hidden, not switched off, so
/// they keep what was set on them while another is shown.
/// </summary>
public class SubViewInsetTarget : MonoBehaviour
{
    [SerializeField] List<CanvasGroup> targets = new List<CanvasGroup>();

    public void OnTargetSelected(string target)
    {
        foreach (CanvasGroup view in targets)
        {
            Util.EnableCanvasGroup(view, view.name == target);
        }
    }
}

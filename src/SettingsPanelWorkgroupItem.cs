using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One workgroup of the workgroup settings list; clicking it shows its users.
/// </summary>
public class SettingsPanelWorkgroupItem : MonoBehaviour
{
    public UserGroup target;
    [SerializeField]
    TMP_Text title;
    [SerializeField]
    Button button;

    internal void Set(UserGroup group, SettingsPanelWorkgroup panel)
    {
        target = group;
        title.text = group.workgroupName;
        button.onClick.AddListener(() => panel.Select(this));
    }
}

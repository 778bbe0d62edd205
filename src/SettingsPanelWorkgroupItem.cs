using UnityEngine;

/// <summary>
/// One workgroup of the workgroup settings list.
/// </summary>
public class SettingsPanelWorkgroupItem : MonoBehaviour
{
    public UserGroup target;
}

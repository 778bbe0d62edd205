using System;

/// <summary>
/// The workgroup settings page: the workgroups and the users of the one selected.
/// </summary>
public class SettingsPanelWorkgroup : SubPanel
{
    public SettingsPanelWorkgroupItem currentlyTargetedGroup;

    public void RefreshUsers()
    {
        throw new NotImplementedException();
    }

    public void RefreshWorkgroup()
    {
        throw new NotImplementedException();
    }
}

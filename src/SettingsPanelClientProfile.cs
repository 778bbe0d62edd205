using System;

/// <summary>
/// The client profile settings page with the client's test gear.
/// </summary>
public class SettingsPanelClientProfile : SubPanel
{
    public void RefreshList()
    {
        throw new NotImplementedException();
    }
}

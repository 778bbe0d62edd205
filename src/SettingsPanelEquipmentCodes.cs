using System;

/// <summary>
/// The equipment codes settings page.
/// </summary>
public class SettingsPanelEquipmentCodes : SubPanel
{
    public void RefreshList()
    {
        throw new NotImplementedException();
    }
}

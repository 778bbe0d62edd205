using System;

/// <summary>
/// The plant view: the tag search and the action menu of the selected instrument.
/// </summary>
public class PlantPanel : UIPanel
{
    public enum ActionMenuState { none, showSelf, showModify, showCal }

    /// <summary>
    /// Raised when the instrument view is deselected.
    /// </summary>
    public static Action ViewDeselected = () => { };

    public void EnableInteratabilityOfSearchMenu(bool interactable)
    {
        throw new NotImplementedException();
    }
}

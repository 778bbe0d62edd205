using System;
using UnityEngine;

/// <summary>
/// The panel registry: finds and shows panels and routes toolbar choices to the open one.
/// </summary>
public class ContextTarget : MonoBehaviour
{
    public static T GetPanel<T>() where T : UIPanel
    {
        throw new NotImplementedException();
    }

    public static T ShowPanel<T>() where T : UIPanel
    {
        throw new NotImplementedException();
    }

    public static T ShowPanel<T>(bool closeCurrent) where T : UIPanel
    {
        throw new NotImplementedException();
    }

    public static T ShowPanel<T>(UIPanel.OverrideContext overrideContext, bool closeCurrent) where T : UIPanel
    {
        throw new NotImplementedException();
    }

    public static UIPanel ShowPanel(Type panelType)
    {
        throw new NotImplementedException();
    }

    public static UIPanel ShowPanel(Type panelType, UIPanel.OverrideContext overrideContext)
    {
        throw new NotImplementedException();
    }

    public void ContextSelect(ContextOptions.ContextOption option)
    {
        throw new NotImplementedException();
    }
}

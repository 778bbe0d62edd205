using System;
using Sirenix.OdinInspector;

/// <summary>
/// A page shown inside a panel.
/// </summary>
public class SubPanel : SerializedMonoBehaviour
{
    public virtual void Show(bool show = true)
    {
        throw new NotImplementedException();
    }

    public virtual void OnOpen()
    {
        throw new NotImplementedException();
    }
}

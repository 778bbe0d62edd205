using Sirenix.OdinInspector;

/// <summary>
/// A page shown inside a panel: it is switched on and off as a whole.
/// </summary>
public class SubPanel : SerializedMonoBehaviour
{
    public virtual void Show(bool show = true)
    {
        gameObject.SetActive(show);
    }

    public virtual void OnOpen()
    {
    }
}

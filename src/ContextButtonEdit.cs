using UnityEngine;
using TMPro;

public class ContextButtonEdit : ContextButton
{
    [SerializeField] private TMP_Text text;
    /// <summary>
    /// Subscribes to SystemState.UpdatePosition until destroyed.
    /// </summary>
    void Start()
    {
        SystemState.UpdatePosition += UpdatePosition;
        text.text = "EDIT CLIENT";
    }
    void OnDestroy()
    {
        SystemState.UpdatePosition -= UpdatePosition;
    }
    /// <summary>
    /// Names the level one up from the current position: Plant edits the site, Asset edits the
    /// plant. Open and Site both edit the client.
    /// </summary>
    private void UpdatePosition(SystemState.Position p, bool updateDomain)
    {
        var pos = "";
        switch (p)
        {
            case SystemState.Position.Open:
                pos = "Client";
                break;
            case SystemState.Position.Site:
                pos = "Client";
                break;
            case SystemState.Position.Plant:
                pos = "Site";
                break;
            case SystemState.Position.Asset:
            case SystemState.Position.AssetInspect:
                pos = "Plant";
                break;
            default:
                pos = "Plant";
                break;
        }
        text.text = "EDIT " + pos.ToUpper();
    }
}

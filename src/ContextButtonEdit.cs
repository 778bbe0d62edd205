/*
 * Keeps an edit button's label in step with the current navigation level. The label names the
 * level above the current position, for example Plant gives "EDIT SITE". It shows "EDIT CLIENT"
 * until the first position update arrives.
 */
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
        // The static event would keep calling this instance after destruction, so OnDestroy
        // removes the handler.
        SystemState.UpdatePosition += UpdatePosition;
        text.text = "EDIT CLIENT";
    }
    void OnDestroy()
    {
        SystemState.UpdatePosition -= UpdatePosition;
    }
    private void UpdatePosition(SystemState.Position p, bool updateDomain)
    {
        var level = "";
        switch (p)
        {
            case SystemState.Position.Open:
                level = "Client";
                break;
            case SystemState.Position.Site:
                level = "Client";
                break;
            case SystemState.Position.Plant:
                level = "Site";
                break;
            case SystemState.Position.Asset:
            case SystemState.Position.AssetInspect:
                level = "Plant";
                break;
            default:
                level = "Plant";
                break;
        }
        text.text = "EDIT " + level.ToUpper();
    }
}

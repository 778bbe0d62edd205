using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

/// <summary>
/// A plant entry under a site; a click reports the site and the plant.
/// </summary>
public class UIPlantSelector : MonoBehaviour, IPointerClickHandler
{
    public TMP_Text plantName;
    public string site;
    public string identifier;

    public void OnPointerClick(PointerEventData eventData)
    {
        SystemState.OnDomainUpdated.Invoke(site, SystemState.Position.Site);
        SystemState.OnDomainUpdated.Invoke(identifier, SystemState.Position.Plant);
    }

    public void Set(string site, string plant)
    {
        this.site = site;
        identifier = plant;
        gameObject.name = plantName.text = plant;
    }
}

/*
 * Shows one site as a clickable row. Set names it and builds one plant selector per unique plant
 * group for that site. A click sends the site identifier to SystemState as a Site position.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

public class UISiteSelector : MonoBehaviour, IPointerClickHandler
{
    public TMP_Text siteName;
    public UIPlantSelector plantSelectorPrefab;
    [SerializeField]
    Transform plantSelectorBuildPoint;
    public string identifier;
    public void OnPointerClick(PointerEventData eventData)
    {
        SystemState.OnDomainUpdated.Invoke(identifier, SystemState.Position.Site);
    }

    public void Set(string site)
    {
        identifier = site;
        gameObject.name = siteName.text = site;
        // Clears the old plant rows first, so calling Set again does not stack them.
        Util.DestroyChildren(plantSelectorBuildPoint, false);
        foreach (string plant in InspecRealm.instance.GetUniqueGroup(InspecRealm.GroupType.plant, site, null, true))
        {
            Instantiate(plantSelectorPrefab, plantSelectorBuildPoint).Set(identifier, plant);
        }
    }
}

using UnityEngine;

/// <summary>
/// The home screen's client list: one entry per client once signed in. Choosing a client makes
/// it the current one, marks its entry and lists its sites.
/// </summary>
public class UIClientSelector : MonoBehaviour
{
    [SerializeField] CreateClientClickable clientPrefab;
    [SerializeField] UISiteSelector sitePrefab;
    [SerializeField] Transform siteBuildPoint;

    void Awake()
    {
        Constants.onLogin += ListClients;
    }

    private void ListClients()
    {
        Util.DestroyChildren(transform);
        Util.DestroyChildren(siteBuildPoint);
        foreach (string client in InspecRealm.instance.GetUniqueGroup(InspecRealm.GroupType.client))
        {
            CreateClientClickable entry = Instantiate(clientPrefab, transform);
            entry.name = entry.text.text = client;
            entry.button.onClick.AddListener(() => Choose(client, entry));
        }
    }

    private void Choose(string client, CreateClientClickable chosen)
    {
        Constants.clientIdentifier = client;
        foreach (CreateClientClickable entry in GetComponentsInChildren<CreateClientClickable>())
        {
            entry.OnClicked(entry == chosen);
        }
        Util.DestroyChildren(siteBuildPoint);
        foreach (string site in InspecRealm.instance.GetUniqueGroup(InspecRealm.GroupType.site, client))
        {
            Instantiate(sitePrefab, siteBuildPoint).Set(site);
        }
        SystemState.OnDomainUpdated.Invoke(client, SystemState.Position.Open);
    }
}

/*
 * Base class for the project menus, holding their projectHome subpanel link and an overridable
 * OnOpen hook.
 */
using MongoDB.Bson;
using UnityEngine;

public class BuildProjectMenu : MonoBehaviour
{
    [SerializeField]
    public BuildProjectSubpanel projectHome;
    public virtual void OnOpen() { }

    void OnReset()
    {
        if (projectHome == null)
            projectHome = GetComponentInParent<BuildProjectSubpanel>();
    }
}

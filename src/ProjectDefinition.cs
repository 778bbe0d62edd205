using UnityEngine;

/// <summary>
/// Base of the editors of a project's definitions, which are saved and restored as Realm records.
/// </summary>
public abstract class ProjectDefinition : MonoBehaviour
{
    public virtual void Initalize() { }

    public abstract void ReadAndSetFromRealmObject(ProjectDefinitionObject e);

    public abstract ProjectDefinitionObject SaveSetupAsRealmObject();
}

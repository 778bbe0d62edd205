using System;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson;
using PropertyChanged;
using Realms;

/// <summary>
/// A named project: the instruments it covers and its CSV and printer definitions.
/// </summary>
[Preserve(AllMembers = true)]
public class ProjectObject : RealmObject
{
    [PrimaryKey]
    [MapTo("_id")]
    [DoNotNotify]
    public ObjectId ID { get; set; } = ObjectId.GenerateNewId();

    [MapTo("projectName")]
    public string projectName { get; set; }

    [MapTo("includedInstruments")]
    public IList<ObjectId> includedInstruments { get; }

    [MapTo("definitionObjects")]
    public IList<ProjectDefinitionObject> definitionObjects { get; }

    [Preserve]
    public ProjectObject() { }

    /// <summary>
    /// The stored project with that ID, or null.
    /// </summary>
    public static ProjectObject GetProjectObject(ObjectId id)
    {
        return InspecRealm.instance.CurrentRealm.Find<ProjectObject>(id);
    }

    /// <summary>
    /// The first definition of that type ("CSV" or "Printer"), or null.
    /// </summary>
    public ProjectDefinitionObject GetDefinitionObject(string definitionType)
    {
        return definitionObjects.FirstOrDefault(d => d.definitionType == definitionType);
    }
}

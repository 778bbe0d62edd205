using Realms;

/// <summary>
/// One name/value pair of a project definition; the stored form of a DefinitionItem.
/// </summary>
[Preserve(AllMembers = true)]
public class ProjectDefinitionItem : EmbeddedObject
{
    [MapTo("name")]
    public string name { get; set; }

    [MapTo("value")]
    public string value { get; set; }

    [Preserve]
    public ProjectDefinitionItem() { }
}

using System.Collections.Generic;
using Realms;

/// <summary>
/// One saved definition of a project ("CSV" or "Printer") as name/value items. Embedded, so the
/// old ones go when a save clears the project's list.
/// </summary>
[Preserve(AllMembers = true)]
public class ProjectDefinitionObject : EmbeddedObject
{
    [MapTo("definitionType")]
    public string definitionType { get; set; }

    [MapTo("items")]
    public IList<ProjectDefinitionItem> items { get; }

    [Preserve]
    public ProjectDefinitionObject() { }
}

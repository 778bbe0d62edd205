/*
 * Connects the CSV drag controller to the project definition interface. Initalize builds the
 * controller's set, ReadAndSetFromRealmObject restores a saved layout, and SaveSetupAsRealmObject
 * copies the controller's name/value items into a new definition tagged "CSV".
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildProjectDefineCSV : ProjectDefinition
{
    [SerializeField]
    UICSVDragController controller;
    public override void Initalize()
    {
        controller.CreateSet();
    }

    public override void ReadAndSetFromRealmObject(ProjectDefinitionObject e)
    {
        controller.SetLayup(e.items);
    }

    public override ProjectDefinitionObject SaveSetupAsRealmObject()
    {
        ProjectDefinitionObject o = new ProjectDefinitionObject(){definitionType = "CSV"};

        foreach (DefinitionItem item in controller.GetDefinitionItems())
        {
            o.items.Add(new ProjectDefinitionItem() { name = item.name, value = item.value });
        }
        return o;
    }
}

using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// Where the user arranges the CSV columns: the fields on offer per export type and the ones in
/// use, in order.
/// </summary>
public class UICSVDragController : SerializedMonoBehaviour
{
    public Dictionary<UICSVCelloutput.ExportTypes, List<FileCreationCSVDataValue>> csvCells =
        new Dictionary<UICSVCelloutput.ExportTypes, List<FileCreationCSVDataValue>>();

    [SerializeField] UICSVDragCell cell;
    [SerializeField] Transform buildPoint;

    IEnumerable<UICSVDragCell> cells => buildPoint.GetComponentsInChildren<UICSVDragCell>(true);

    /// <summary>
    /// One cell per instrument field on offer, none in use.
    /// </summary>
    public void CreateSet()
    {
        Util.DestroyChildren(buildPoint, true);
        foreach (FileCreationCSVDataValue value in csvCells[UICSVCelloutput.ExportTypes.instrumentObject])
        {
            Instantiate(cell, buildPoint).Set(value);
        }
    }

    /// <summary>
    /// Restores the column order and use from saved items.
    /// </summary>
    public void SetLayup(IList<ProjectDefinitionItem> items)
    {
        int index = 0;
        foreach (ProjectDefinitionItem item in items)
        {
            UICSVDragCell match = cells.FirstOrDefault(c => c.value.fieldValue == item.name);
            if (match != null)
            {
                match.transform.SetSiblingIndex(index++);
                match.InUse = item.value == "InUse";
            }
        }
    }

    /// <summary>
    /// The layout in column order: field name, and "InUse" for the chosen columns.
    /// </summary>
    public IEnumerable<DefinitionItem> GetDefinitionItems()
    {
        return cells.Select(c => new DefinitionItem(c.value.fieldValue, c.InUse ? "InUse" : "NotInUse")).ToList();
    }
}

using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;

/// <summary>
/// Where the user arranges the CSV columns: the fields on offer per export type and the ones in
/// use, in order.
/// </summary>
public class UICSVDragController : SerializedMonoBehaviour
{
    public Dictionary<UICSVCelloutput.ExportTypes, List<FileCreationCSVDataValue>> csvCells =
        new Dictionary<UICSVCelloutput.ExportTypes, List<FileCreationCSVDataValue>>();

    public void CreateSet()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Restores the column order and use from saved items.
    /// </summary>
    public void SetLayup(IList<ProjectDefinitionItem> items)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// The layout in column order: field name, and "InUse" for the chosen columns.
    /// </summary>
    public IEnumerable<DefinitionItem> GetDefinitionItems()
    {
        throw new NotImplementedException();
    }
}

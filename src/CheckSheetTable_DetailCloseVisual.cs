using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;

/// <summary>
/// A group of checks inside a switch set, each shown as its own row.
/// </summary>
[IncludeMyAttributes]
[Serializable]
public class CheckSheetTable_DetailCloseVisual : CheckSheetTableRow
{
    public List<CheckSheetTableElement> elements = new List<CheckSheetTableElement>();
}

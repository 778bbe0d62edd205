using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;

/// <summary>
/// A titled list of checks that every sheet of the template shows.
/// </summary>
[IncludeMyAttributes]
[Serializable]
public class CheckSheetSingleSet : CheckSheetTableRow
{
    public string title;
    public List<CheckSheetTableElement> elements = new List<CheckSheetTableElement>();
}

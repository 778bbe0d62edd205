using System;
using Sirenix.OdinInspector;

/// <summary>
/// One check of a hazardous-area or loop sheet, shown as a row with a result and a comment.
/// </summary>
[IncludeMyAttributes]
[Serializable]
public class CheckSheetTableElement : CheckSheetTableRow
{
    public string description;
}

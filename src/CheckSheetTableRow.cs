/*
 * Abstract base for check-sheet table rows, plus a row holding only a title.
 */
using System;
using Sirenix.OdinInspector;

[IncludeMyAttributes]
[Serializable]
public abstract class CheckSheetTableRow
{
}

[IncludeMyAttributes]
[Serializable]
public class CheckSheetTableRowTitle : CheckSheetTableRow
{
    public string title;
}

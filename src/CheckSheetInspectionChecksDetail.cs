using System;
using Sirenix.OdinInspector;

/// <summary>
/// A titled block of fixed text printed on the sheet's PDF.
/// </summary>
[IncludeMyAttributes]
[Serializable]
public class CheckSheetInspectionChecksDetail : CheckSheetTableRow
{
    public string title;
    public string content;
}

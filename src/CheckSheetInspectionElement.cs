using System;
using Sirenix.OdinInspector;

/// <summary>
/// One numbered inspection of a generic sheet's inspection group.
/// </summary>
[IncludeMyAttributes]
[Serializable]
public class CheckSheetInspectionElement
{
    public string inspection;
}

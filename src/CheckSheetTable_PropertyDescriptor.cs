using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;

/// <summary>
/// A titled block of descriptor fields (tag, location, model...) at the top of a sheet.
/// </summary>
[IncludeMyAttributes]
[Serializable]
public class CheckSheetTable_PropertyDescriptor : CheckSheetTableRow
{
    public string title;
    public List<PropertyDescriptor> elements = new List<PropertyDescriptor>();
}

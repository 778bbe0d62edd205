using System;
using Sirenix.OdinInspector;

/// <summary>
/// One field of a check sheet's descriptor rows: the label shown, the ChecksheetBaseData (and
/// InstrumentObject) property it reads and writes, and the kind of input.
/// </summary>
[IncludeMyAttributes]
[Serializable]
public class PropertyDescriptor
{
    public string HumanReadableName;
    public string ReflectedPropertyName;
    public CheckSheetScriptable.InputType InputType;
}

using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;

/// <summary>
/// The checks that depend on the protection type chosen with the switch (ex_I, ex_ID, ex_NL).
/// </summary>
[IncludeMyAttributes]
[Serializable]
public class CheckSheetSwitchSet : CheckSheetTableRow
{
    public Dictionary<CheckSheetScriptable.SwitchValue, List<CheckSheetTableRow>> elementsBySwitchSet =
        new Dictionary<CheckSheetScriptable.SwitchValue, List<CheckSheetTableRow>>();
}

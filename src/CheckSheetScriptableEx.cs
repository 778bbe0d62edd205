using System;

/// <summary>
/// Fills the hazardous-area and loop templates' rows.
/// </summary>
public static class CheckSheetScriptableEx
{
    public static void BuildForHazard(this CheckSheetScriptable e)
    {
        throw new NotImplementedException();
    }

    public static void BuildForLoop(this CheckSheetScriptable e)
    {
        throw new NotImplementedException();
    }
}

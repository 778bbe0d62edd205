/// <summary>
/// A check sheet record of any kind; the shared fields live in baseData.
/// </summary>
public interface ICheckSheetCommonObject : IDataObject
{
    ChecksheetBaseData baseData { get; set; }

    string HumanReadableName();
}

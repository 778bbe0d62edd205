/// <summary>
/// A record whose fields can be read by name as text for CSV and PDF exports.
/// </summary>
public interface IExportableData
{
    string GetFieldValue(string fieldName);
}

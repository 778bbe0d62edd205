using Realms;

/// <summary>
/// A check sheet form built on screen from a template, filled from a stored record and read back
/// into a new one.
/// </summary>
public interface ICheckSheet
{
    void Build(CreateCheckSheetPanel panel, InstrumentObject instrument, CheckSheetScriptable scriptable);

    void Populate(ICheckSheetCommonObject checkSheet);

    T ConvertToRealmObject<T>() where T : RealmObject, new();
}

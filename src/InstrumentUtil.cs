using System;
using TMPro;

/// <summary>
/// Helpers about instruments, equipment codes and test gear.
/// </summary>
public static class InstrumentUtil
{
    public static CalibrationModesTypes GetCalibrationType(InstrumentObject instrument) => throw new NotImplementedException();

    public static string GetInstrumentFullDescription(string equipmentCode) => throw new NotImplementedException();

    public static ClientEquipmentCodeObject LoadEquipmentObject(string clientIdentifier) => throw new NotImplementedException();

    public static ClientTestGearSetObject LoadTestGearListObject(string clientIdentifier = null) => throw new NotImplementedException();

    public static void SetDropdownOptions<T>(TMP_Dropdown dropdown, bool includeBlank) where T : Enum => throw new NotImplementedException();
}

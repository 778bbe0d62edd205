using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;

/// <summary>
/// Per-client lookups for instruments: equipment codes, calibration types and test gear.
/// </summary>
public static class InstrumentUtil
{
    /// <summary>
    /// The calibration type that the client's equipment codes give the instrument's code;
    /// a code with no entry is calibrated as a transmitter.
    /// </summary>
    public static CalibrationModesTypes GetCalibrationType(InstrumentObject instrument)
    {
        EquipmentCodeDetailObject code = LoadEquipmentObject(instrument.clientIdentifier).items
            .FirstOrDefault(e => e.equipmentCode == instrument.equipmentCode);
        return code?.CalibrationTypeEnum ?? CalibrationModesTypes.transmitter;
    }

    /// <summary>
    /// The description of the current client's equipment code, or the code itself.
    /// </summary>
    public static string GetInstrumentFullDescription(string equipmentCode)
    {
        EquipmentCodeDetailObject code = LoadEquipmentObject(null).items.FirstOrDefault(e => e.equipmentCode == equipmentCode);
        return string.IsNullOrEmpty(code?.description) ? equipmentCode : code.description;
    }

    /// <summary>
    /// The client's stored equipment codes, or a new unstored set; null means the current client.
    /// </summary>
    public static ClientEquipmentCodeObject LoadEquipmentObject(string clientIdentifier)
    {
        clientIdentifier ??= Constants.clientIdentifier;
        return InspecRealm.instance.CurrentRealm.Find<ClientEquipmentCodeObject>(clientIdentifier)
            ?? new ClientEquipmentCodeObject(clientIdentifier);
    }

    /// <summary>
    /// The client's stored test gear, or the default list for a client that has none; null
    /// means the current client.
    /// </summary>
    public static ClientTestGearSetObject LoadTestGearListObject(string clientIdentifier = null)
    {
        clientIdentifier ??= Constants.clientIdentifier;
        return InspecRealm.instance.CurrentRealm.Find<ClientTestGearSetObject>(clientIdentifier)
            ?? new ClientTestGearSetObject(clientIdentifier);
    }

    /// <summary>
    /// Fills the dropdown with the enum's names, after a blank option when includeNone is set.
    /// </summary>
    public static void SetDropdownOptions<T>(TMP_Dropdown dropdown, bool includeNone) where T : Enum
    {
        List<string> options = Enum.GetNames(typeof(T)).ToList();
        if (includeNone)
        {
            options.Insert(0, "None");
        }
        dropdown.ClearOptions();
        dropdown.AddOptions(options);
    }
}

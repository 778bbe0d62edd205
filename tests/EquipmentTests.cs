/*
 * xUnit tests drive the settings panel's equipment-code and client test-gear tabs, plus the client
 * logo cache and the import progress overlay. Open signs in, selects the sample client and opens
 * one settings tab. It returns the host, which the caller disposes through `using`. The tests
 * check both the text dump and the realm records, including how an instrument's calibration type
 * follows its equipment code. Delete buttons need a second click to confirm, and the tests check
 * when that confirmation is reset.
 */
using System.IO;
using System.Linq;
using Realms;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EquipmentTests
{
    const string Codes = "Settings/EquipmentCodes";
    const string Gear = "Settings/ClientProfile";

    static TestHost Open(string tab)
    {
        var host = new TestHost();
        host.SignIn();
        host.Run($"click \"Home/clients/Harbour Dairy\"\nclick Toolbar/SettingsPanel\nclick Settings/{tab}\nwait 0.1");
        return host;
    }

    [Fact]
    public void AnEquipmentCodeIsAddedEditedAndDeletedAndItsInstrumentOpensItsCalibrationType()
    {
        using var host = Open("equipmentCodesTab");
        Realm realm = InspecRealm.instance.CurrentRealm;
        InstrumentObject pt101 = realm.All<InstrumentObject>().First(i => i.tagIdentifier == "PT-101");
        // PT-101 is given code TT before that code exists, so creating, editing and deleting TT
        // changes which calibration type the instrument resolves to.
        realm.Write(() => pt101.equipmentCode = "TT");

        host.Run($"click {Codes}/addButton\ntype {Codes}/CreateEquipmentDialog/equipmentCode TT\ntype {Codes}/CreateEquipmentDialog/itemDescription Temperature Transmitter\n" +
            $"choose {Codes}/CreateEquipmentDialog/calibrationType DIGITAL SWITCH\nclick {Codes}/CreateEquipmentDialog/createButton");
        // With no count typed, the new code is listed with 5 points.
        Assert.Contains("TT \"TT: Temperature Transmitter, DIGITAL SWITCH, 5 points\"", host.Run($"show {Codes}"));
        Assert.Equal(CalibrationModesTypes.digitalSwitch, InstrumentUtil.GetCalibrationType(pt101));

        host.Run($"click {Codes}/buildPoint/TT\ntype {Codes}/CreateEquipmentDialog/calibrationCount 8\n" +
            $"choose {Codes}/CreateEquipmentDialog/calibrationType CONTROL VALVE\nclick {Codes}/CreateEquipmentDialog/createButton");
        Assert.Contains("\"TT: Temperature Transmitter, CONTROL VALVE, 8 points\"", host.Run($"show {Codes}"));
        host.Run("click Toolbar/Home");
        host.Open("Harbour Dairy", "Northport", "Milk Powder", "PT-101");
        host.Run("click Plant/actionMenu/menu/addCalibration\nclick Plant/actionMenu/addCalibrationArea/Calibration");
        // The calibration form opened from the instrument reflects the edited code's CONTROL VALVE
        // type.
        Assert.Contains("  ControlValve", host.Run("show Canvas/Panels/Calibration/Form"));

        ContextTarget.OpenScreen(ContextOptions.ContextOption.SettingsPanel);
        host.Run($"click {Codes}/buildPoint/TT\nclick {Codes}/CreateEquipmentDialog/deleteButton");
        // The first delete click only relabels the button; the second one removes the code.
        Assert.Contains("deleteButtonText \"CONFIRM DELETE\"", host.Run($"show {Codes}"));
        host.Run($"click {Codes}/CreateEquipmentDialog/deleteButton");
        string list = host.Run($"show {Codes}");
        Assert.DoesNotContain("TT:", list);
        Assert.Contains("PS \"PS: Pressure Switch, DIGITAL SWITCH, 4 points\"", list);
        // With its code gone, the instrument falls back to the transmitter calibration type.
        Assert.Equal(CalibrationModesTypes.transmitter, InstrumentUtil.GetCalibrationType(pt101));
    }

    [Fact]
    public void DeleteAsksAgainAfterADeleteOrACancel()
    {
        using var host = Open("equipmentCodesTab");
        // FCV is removed by two delete clicks. PS is deleted, then cancelled, which resets the
        // confirmation, so the single delete click on PT only asks again. Hence only PS and PT
        // remain.
        host.Run($"click {Codes}/buildPoint/FCV\nclick {Codes}/CreateEquipmentDialog/deleteButton\nclick {Codes}/CreateEquipmentDialog/deleteButton\n" +
            $"click {Codes}/buildPoint/PS\nclick {Codes}/CreateEquipmentDialog/deleteButton\nclick {Codes}/CreateEquipmentDialog/cancelButton\n" +
            $"click {Codes}/buildPoint/PT\nclick {Codes}/CreateEquipmentDialog/deleteButton");
        Assert.Equal(new[] { "PS", "PT" }, InstrumentUtil.LoadEquipmentObject(null).sortedByEquipmentCode.Select(c => c.equipmentCode));

        host.Run($"click Settings/clientProfileTab\nclick {Gear}/buildPoint/asset#1\nclick {Gear}/CreateTestAssetDialog/deleteButton\n" +
            $"click {Gear}/CreateTestAssetDialog/cancelButton\nclick {Gear}/buildPoint/asset#2\nclick {Gear}/CreateTestAssetDialog/deleteButton");
        // Cancelling between clicks and the single delete on another asset both leave all 34
        // entries.
        Assert.Equal(34, InstrumentUtil.LoadTestGearListObject(null).testGearSetDetails.Count);

        var dialog = Object.FindObjectOfType<CreateTestAssetDialog>();
        host.Run($"click {Gear}/CreateTestAssetDialog/cancelButton");
        // Loading a different entry into the open dialog also resets the confirmation, so one
        // delete click removes nothing.
        dialog.Set(new TestGearDetail("Appliance Tester", "21330562", "14/2/2024"), 1);
        host.Run($"click {Gear}/CreateTestAssetDialog/deleteButton");
        Assert.Equal(34, InstrumentUtil.LoadTestGearListObject(null).testGearSetDetails.Count);
    }

    [Fact]
    public void ANewClientStartsFromTheDefaultTestGearThatIsAddedToEditedAndDeleted()
    {
        using var host = Open("clientProfileTab");
        // A new client is given the 34 default test-gear entries, and they are stored under the
        // client's name.
        Assert.Equal(34, host.Run($"show {Gear}/buildPoint").Split('\n').Count(l => l.Contains("asset")));
        Assert.Equal(34, InspecRealm.instance.CurrentRealm.Find<ClientTestGearSetObject>("Harbour Dairy").testGearSetDetails.Count);

        host.Run($"click {Gear}/addButton\ntype {Gear}/CreateTestAssetDialog/assetValue AAA Deadweight Tester\ntype {Gear}/CreateTestAssetDialog/serialNumber DW-7\n" +
            $"type {Gear}/CreateTestAssetDialog/calibrationExpiry 01.02.2026\nclick {Gear}/CreateTestAssetDialog/createButton");
        // The new entry is listed first, ahead of the defaults.
        Assert.Contains("asset \"AAA Deadweight Tester, DW-7, 01.02.2026\"", host.Run($"show {Gear}/buildPoint/asset#1"));
        Assert.Equal(35, InspecRealm.instance.CurrentRealm.Find<ClientTestGearSetObject>("Harbour Dairy").testGearSetDetails.Count);

        host.Run($"click {Gear}/buildPoint/asset#1\ntype {Gear}/CreateTestAssetDialog/serialNumber DW-8\nclick {Gear}/CreateTestAssetDialog/createButton");
        Assert.Contains("\"AAA Deadweight Tester, DW-8, 01.02.2026\"", host.Run($"show {Gear}/buildPoint/asset#1"));

        // Reset drops the added entry and restores the defaults, so the first default returns to
        // the top. Two delete clicks then remove it, leaving 33.
        host.Run($"click {Gear}/resetButton");
        Assert.Contains("\"AEP Pressure Gauge", host.Run($"show {Gear}/buildPoint/asset#1"));
        host.Run($"click {Gear}/buildPoint/asset#1\nclick {Gear}/CreateTestAssetDialog/deleteButton\nclick {Gear}/CreateTestAssetDialog/deleteButton");
        Assert.Contains("\"Appliance Tester", host.Run($"show {Gear}/buildPoint/asset#1"));
        Assert.Equal(33, InstrumentUtil.LoadTestGearListObject(null).testGearSetDetails.Count);
    }

    [Fact]
    public void BundledBrandingIsKeptAndOtherLogosAreDownloadedOnceAndAgainWhenTheirVersionChanges()
    {
        using var host = new TestHost();
        // Writes a 2×2 PNG where the local S3 mirror keeps the sample client's logo, so a download
        // can be told apart by its width.
        string stored = Path.Combine(host.settings.DataFolder, "s3", host.settings.S3Bucket, "logos", "Harbour Dairy.png");
        Directory.CreateDirectory(Path.GetDirectoryName(stored));
        File.WriteAllBytes(stored, new Texture2D(2, 2).EncodeToPNG());
        host.SignIn();
        // With this client identifier the settings tab shows the bundled logo and backing colour,
        // and no logos folder is created.
        Constants.clientIdentifier = "north-field";
        host.Run("click Toolbar/SettingsPanel\nclick Settings/clientProfileTab\nwait 0.1");
        var profile = Object.FindObjectOfType<SettingsPanelClientProfile>();
        int Width() => StandIn.Scene.Get<Image>(profile, "logo").sprite.texture.width;
        Assert.Equal(16, Width());
        Assert.Equal(0.4f, StandIn.Scene.Get<Image>(profile, "backing").color.b);
        Assert.False(Directory.Exists(Path.Combine(host.settings.DataFolder, "logos")));

        host.Run("click Toolbar/Home\nclick \"Home/clients/Harbour Dairy\"\nclick Toolbar/SettingsPanel\nclick Settings/clientProfileTab\nwait 0.1");
        // Selecting the sample client loads the stored 2×2 logo and records version 1 in
        // PlayerPrefs.
        Assert.Equal(2, Width());
        Assert.Equal(1, PlayerPrefs.GetInt("Harbour Dairy" + Constants.playerPrefsLogoVersionKey));

        File.WriteAllBytes(stored, new Texture2D(3, 3).EncodeToPNG());
        host.Run("click Settings/clientProfileTab\nwait 0.1");
        // Replacing the stored file is not picked up while the recorded version is unchanged.
        Assert.Equal(2, Width());

        Realm realm = InspecRealm.instance.CurrentRealm;
        realm.Write(() => realm.Find<ClientDetailObject>("Harbour Dairy").logoVersion = 2);
        host.Run("click Settings/clientProfileTab\nwait 0.1");
        // Raising the client's logoVersion to 2 makes the next visit download the 3×3 file and
        // record version 2.
        Assert.Equal(3, Width());
        Assert.Equal(2, PlayerPrefs.GetInt("Harbour Dairy" + Constants.playerPrefsLogoVersionKey));
    }

    [Fact]
    public void ImportProgressShowsItsCountAndBlocksThePanelsUntilComplete()
    {
        using var host = new TestHost();
        host.SignIn();
        var progress = Object.FindObjectOfType<ClientImportProgress>();

        progress.StartProcess();
        // The first argument counts from zero, so (1, 3) reads "Processing 2 of 3".
        progress.UpdateProgress(1, 3);
        Assert.Contains("progress \"Processing 2 of 3\"", host.Run("show Canvas/ImportProgress"));
        // While the import runs, a toolbar click is refused as not interactable; after
        // CompleteProcess the overlay hides and the click opens Settings.
        Assert.Contains("not interactable", host.Run("click Toolbar/SettingsPanel"));

        progress.CompleteProcess();
        Assert.Contains("ImportProgress (hidden)", host.Run("show Canvas"));
        host.Run("click Toolbar/SettingsPanel");
        Assert.Contains("title \"SETTINGS\"", host.Run("show Canvas/Header"));
    }
}

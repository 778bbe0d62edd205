/*
 * Checks the calibration panel through TestHost scripts for three instruments of different types:
 * PT-101 (transmitter), FCV-201 (control valve) and PS-301 (digital switch). Start closes any open
 * calibration, goes home, opens the instrument and starts a calibration. It returns the selected
 * instrument, so a test can read what saving stored on it. Reopen shows a stored record again as
 * its card would. Rows are addressed as Row(Clone)#n, counting from 1. Screens are read as the
 * text that show returns, so assertions match its bracketed field renderings.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CalibrationTests
{
    const string Rows = "Canvas/Panels/Calibration/Graph/Rows/Row(Clone)";

    /// <summary>The n-th row's cell, as a path.</summary>
    static string Cell(int row, string cell) => $"{Rows}#{row}/{cell}";

    /// <summary>Opens the instrument's action menu from the home screen and starts a calibration.</summary>
    static InstrumentObject Start(TestHost host, string tag)
    {
        // A calibration left open by an earlier Start is discarded through its confirm dialog, so
        // one test can call Start several times.
        if (ContextTarget.current is CreateCalibrationPanel)
            host.Run("click Canvas/Toolbar/DiscardChanges\nclick Modal/Exit");
        host.Run("click Canvas/Toolbar/Home");
        // PS-301 sits in another area from the other two tags.
        host.Open("Harbour Dairy", "Northport", tag == "PS-301" ? "Boiler House" : "Milk Powder", tag);
        host.Run("click Plant/actionMenu/menu/addCalibration\nclick Plant/actionMenu/addCalibrationArea/Calibration\nwait 0.1");
        return InspecRealm.instance.GetSelectedInstrument();
    }

    /// <summary>Opens a stored calibration as the raw data button of its card does.</summary>
    static void Reopen(TestHost host, InstrumentObject instrument, ICalibrationDataObject calibration)
    {
        CreateCalibrationPanel panel = ContextTarget.GetPanel<CreateCalibrationPanel>();
        panel.Set(instrument, calibration);
        ContextTarget.ShowPanel(typeof(CreateCalibrationPanel), panel.revisitCalibrationContext);
        host.Run("wait 0.1");
    }

    [Fact]
    public void StartingACalibrationBuildsTheRowsOfTheInstrumentsTypeAndPoints()
    {
        using var host = new TestHost();
        host.SignIn();
        Start(host, "PT-101");
        string screen = host.Run("show Canvas/Panels/Calibration");
        Assert.Contains("Transmitter", screen);
        Assert.DoesNotContain("ControlValve", screen);
        Assert.DoesNotContain("pdfButton", screen);
        Assert.Contains("inputRangeMax [input \"10\"]", screen);
        // Each row's name appears once in the output, so splitting gives one more piece than rows;
        // 5 rows here.
        Assert.Equal(5, screen.Split("Row(Clone)").Length - 1);
        // Five points spread over 4–20 mA give 4, 8, 12, 16 and 20, so row 2 shows 8.00 and row 5
        // shows 20.00.
        Assert.Contains("idealMa [input \"8.00\"]", host.Run("show " + Cell(2, "idealMa")));
        Assert.Contains("idealMa [input \"20.00\"]", host.Run("show " + Cell(5, "idealMa")));

        Start(host, "FCV-201");
        Assert.Contains("inputValue [input \"8.00\"]", host.Run("show " + Cell(2, "inputValue")));
        Assert.Equal(5, host.Run("show Canvas/Panels/Calibration/Graph").Split("Row(Clone)").Length - 1);

        Start(host, "PS-301");
        screen = host.Run("show Canvas/Panels/Calibration");
        Assert.Contains("DigitalSwitch", screen);
        Assert.DoesNotContain("Transmitter", screen);
        // The digital switch builds 4 rows, not 5.
        Assert.Equal(4, screen.Split("Row(Clone)").Length - 1);
        Assert.Contains("simulated \"No Pressure\"", host.Run("show " + Cell(2, "simulated")));
    }

    [Fact]
    public void TypedReadingsAreScoredAutofillCopiesToAsLeftAndSightGaugeUsesInputUnits()
    {
        using var host = new TestHost();
        host.SignIn();
        Start(host, "PT-101");
        // Typing with no text blanks the maximum error, which keeps its default of 1. The expected
        // numbers fit a 0–10 bar, 4–20 mA range: (8.1 − 4) / 16 × 10 ≈ 2.56 bar, and (8.1 − 8) /
        // 16 × 100 ≈ 0.63 % of span, which is within 1, so Pass.
        string row = host.Run($"type Canvas/Panels/Calibration/Form/Transmitter/maxPermissableError\ntype {Cell(2, "foundMa")} 8.1\nshow {Rows}#2");
        Assert.Contains("foundUnits [input \"2.56\"]", row);
        Assert.Contains("foundError \"0.63\"", row);
        Assert.Contains("foundPass \"Pass\"", row);
        Assert.Contains("leftMA [input \"\"]", row);

        // With autofill on, a found value is also copied to leftMA: 8.3 gives (8.3 − 8) / 16 × 100
        // ≈ 1.88, which is above 1, so Fail.
        host.Run($"click Canvas/Panels/Calibration/Graph/autofill\ntype {Cell(2, "foundMa")} 8.3");
        row = host.Run($"show {Rows}#2");
        Assert.Contains("leftMA [input \"8.3\"]", row);
        Assert.Contains("leftError \"1.88\"", row);
        Assert.Contains("leftPass \"Fail\"", row);
        // Raising the maximum error to 2 turns the 1.88 found error into a Pass.
        host.Run($"type Canvas/Panels/Calibration/Form/Transmitter/maxPermissableError 2");
        Assert.Contains("foundPass \"Pass\"", host.Run($"show {Rows}#2"));
        // Text that is not a number gives −50, which is what 0 mA gives: (0 − 8) / 16 × 100 = −50.
        row = host.Run($"type {Cell(2, "leftMA")} abc\nshow {Rows}#2");
        Assert.Contains("leftError \"-50.00\"", row);
        Assert.Contains("leftPass \"Fail\"", row);
        // A blank leftMA is scored the same as 0.
        Assert.Contains("leftError \"-50.00\"", host.Run($"type {Cell(2, "leftMA")}\nshow {Rows}#2"));
        // In sight-gauge mode values are in bar: 5 of 10 bar is 50 %, the ideal shows 5.00, and a
        // reading of 5.1 gives (5.1 − 5) / 10 × 100 = 1.00. foundUnits is not shown in this mode.
        row = host.Run($"click Canvas/Panels/Calibration/Form/Transmitter/sightGauge\ntype {Cell(2, "inputBar")} 5\ntype {Cell(2, "foundMa")} 5.1\nshow {Rows}#2");
        Assert.Contains("inputPercentage [input \"50.00\"]", row);
        Assert.Contains("idealMa [input \"5.00\"]", row);
        Assert.Contains("foundError \"1.00\"", row);
        Assert.DoesNotContain("foundUnits", row);

        Start(host, "FCV-201");
        // Row 2 of the valve is the 25 % point; 25.4 is 0.40 off, within the default 1.
        row = host.Run($"type {Cell(2, "foundPercentage")} 25.4\nshow {Rows}#2");
        Assert.Contains("foundError \"0.40\"", row);
        Assert.Contains("foundPass \"Pass\"", row);

        Start(host, "PS-301");
        // Each switch row has its own expected state, so the same click passes row 1 and fails row
        // 2.
        Assert.Contains("foundPass \"True\"", host.Run($"click {Cell(1, "foundLocal")}\nshow {Rows}#1"));
        Assert.Contains("foundPass \"False\"", host.Run($"click {Cell(2, "foundLocal")}\nshow {Rows}#2"));
    }

    [Fact]
    public void PassAllSetsTheSwitchStatesThatPassForTheNormalState()
    {
        using var host = new TestHost();
        host.SignIn();
        Start(host, "PS-301");
        string rows = host.Run("click Canvas/Panels/Calibration/Form/DigitalSwitch/passAll\nshow Canvas/Panels/Calibration/Graph");
        // 4 rows give 8 passing cells, two per row.
        Assert.Equal(8, rows.Split("Pass \"True\"").Length - 1);
        Assert.Contains("foundLocal [x]", host.Run($"show {Rows}#1"));

        // After switching the normal state to NC, pass-all should set row 1's foundLocal the other
        // way.
        rows = host.Run("click Canvas/Panels/Calibration/Form/DigitalSwitch/normalRadio/NC\nclick Canvas/Panels/Calibration/Form/DigitalSwitch/passAll\nshow Canvas/Panels/Calibration/Graph");
        Assert.Equal(8, rows.Split("Pass \"True\"").Length - 1);
        Assert.Contains("foundLocal [ ]", host.Run($"show {Rows}#1"));
    }

    [Fact]
    public void SavingStoresTheCalibrationWithItsRowsOnTheInstrument()
    {
        using var host = new TestHost();
        host.SignIn();
        InstrumentObject instrument = Start(host, "PT-101");
        // The gear name has a space, so its path is quoted in the script.
        host.Run($"type {Cell(2, "foundMa")} 8.1\ntype {Cell(2, "leftMA")} 8.05\nclick Canvas/Panels/Calibration/Form/Transmitter/loopCheck\n" +
            $"type {Cell(2, "foundHMI")} 2.6\ntype {Cell(2, "leftHMI")} 2.52\n" +
            "click \"Canvas/Panels/Calibration/Form/Transmitter/testGear/gearList/BEAMEX MC6\"\ntype Canvas/Panels/Calibration/Form/Transmitter/notes Zero trimmed");
        // Save, then read both the toast and the panel list in one run.
        string shown = host.Run("click Canvas/Toolbar/SaveChanges\nshow Toast\nshow Canvas/Panels");

        Assert.Contains("NEW CALIBRATION ADDED", shown);
        Assert.Contains("Calibration (hidden)", shown);
        TransmitterCalibrationDataObject saved = Assert.Single(instrument.performedTransmitterCalibrations);
        Assert.Equal(5, saved.values.Count);
        // values[1] is row 2 (the list counts from 0); a leftMA of 8.05 is 0.31 % off, within 1,
        // so leftPass is true.
        Assert.Equal((8.1f, 8.05f, 2.6f, 2.52f, true), (saved.values[1].foundMa, saved.values[1].leftMA, saved.values[1].foundHMI, saved.values[1].leftHMI, saved.values[1].leftPass));
        Assert.Equal(("bar", "mA"), (saved.values[1].inputUnits, saved.values[1].outputUnits));
        Assert.True(saved.loopCheck);
        Assert.Equal("Zero trimmed", saved.baseObject.notes);
        // No conductor was chosen in the script, so this is the form's preset conductor.
        Assert.Equal("Ann Hill", saved.baseObject.calibrationConductedBy.fullName);
        Assert.Equal("BEAMEX MC6", saved.baseObject.testGearData.usedTestGear.Single().value);
        // The chosen gear is expected to be remembered on the user as well as on the record.
        Assert.Contains(InspecRealm.instance.GetUser().LastUsedTestGears, g => g.value == "BEAMEX MC6");
    }

    [Fact]
    public void ReopeningShowsTheStoredValuesAndSavingAgainReplacesItUnderTheSameID()
    {
        using var host = new TestHost();
        host.SignIn();
        InstrumentObject instrument = Start(host, "FCV-201");
        host.Run($"click Canvas/Panels/Calibration/Form/ControlValve/scada\ntype {Cell(2, "foundPercentage")} 25.4\ntype {Cell(2, "leftPercentage")} 25.1\n" +
            $"type {Cell(2, "foundLoop")} 8.8\ntype {Cell(2, "leftLoop")} 8.1\nclick Canvas/Toolbar/SaveChanges");
        ControlValveCalibrationDataObject first = instrument.performedControlValveCalibrations.Single();
        // These IDs are kept so the second save can be shown to replace the record rather than add
        // one.
        var (id, link) = (first.ID, first.linkingID);

        Reopen(host, instrument, first);
        string row = host.Run($"show {Rows}#2");
        // Stored readings come back formatted with two decimals.
        Assert.Contains("foundPercentage [input \"25.40\"]", row);
        Assert.Contains("foundLoop [input \"8.80\"]", row);
        Assert.Contains("leftLoop [input \"8.10\"]", row);
        Assert.Contains("scada [x]", host.Run("show Canvas/Panels/Calibration/Form/ControlValve/scada"));
        Assert.Contains("title \"CALIBRATION RECORD\"", host.Run("show Canvas/Header"));

        host.Run($"type {Cell(2, "leftPercentage")} 25.9\nclick Canvas/Toolbar/SaveChanges");
        // Single proves the second save replaced the record; the ID pair proves it kept the same
        // identity.
        ControlValveCalibrationDataObject second = Assert.Single(instrument.performedControlValveCalibrations);
        Assert.Equal((id, link), (second.ID, second.linkingID));
        Assert.Equal(25.9f, second.values[1].leftPercentage);
        Assert.True(second.scada);

        instrument = Start(host, "PS-301");
        host.Run("type Canvas/Panels/Calibration/Form/DigitalSwitch/outputRangeMax 20\nclick Canvas/Toolbar/SaveChanges");
        BaseCalibrationDataObject stored = instrument.performedDigitalSwitchCalibrations.Last().baseObject;
        // The type is stored as the enum's int, while the range maximum is stored as text.
        Assert.Equal(((int)CalibrationModesTypes.digitalSwitch, "20"), (stored.calibrationType, stored.outputMax));
        Reopen(host, instrument, instrument.performedDigitalSwitchCalibrations.Last());
        Assert.Contains("outputRangeMax [input \"20\"]", host.Run("show Canvas/Panels/Calibration/Form/DigitalSwitch/outputRangeMax"));
    }

    [Fact]
    public void ABlankPointCountOrMaximumErrorKeepsItsDefault()
    {
        using var host = new TestHost();
        host.SignIn();
        InstrumentObject instrument = Start(host, "PT-101");
        // Both fields are blanked by typing nothing into them.
        host.Run("type Canvas/Panels/Calibration/Form/Transmitter/calibrationPoints\ntype Canvas/Panels/Calibration/Form/Transmitter/maxPermissableError");
        Assert.Equal(5, Constants.readWrite.CalibrationPoints);
        host.Run("click Canvas/Toolbar/SaveChanges");
        BaseCalibrationDataObject stored = instrument.performedTransmitterCalibrations.Single().baseObject;
        // A blank maximum error is saved as the default 1.
        Assert.Equal(1f, stored.maxError);

        Start(host, "PS-301");
        // Text that is not a number keeps the switch's default of 4 points.
        host.Run("type Canvas/Panels/Calibration/Form/DigitalSwitch/calibrationPoints x");
        Assert.Equal(4, Constants.readWrite.CalibrationPoints);
    }

    [Fact]
    public void SetBlankLeavesATransmitterRowsInputsBlank()
    {
        using var host = new TestHost();
        host.SignIn();
        Start(host, "PT-101");
        // The row showing 25.00 % is row 2, which the next lines read; SetBlank is called
        // directly, not through the script.
        Object.FindObjectsOfType<GraphRowTransmitter>().Single(r => r.inputPercentage.value.text == "25.00").SetBlank();
        string row = host.Run($"show {Rows}#2");
        Assert.Contains("inputPercentage [input \"\"]", row);
        Assert.Contains("inputBar [input \"\"]", row);
    }

    [Fact]
    public void DiscardAsksAndClosesWithoutWritingAndBackCloses()
    {
        using var host = new TestHost();
        host.SignIn();
        InstrumentObject instrument = Start(host, "PS-301");
        int stored = instrument.performedDigitalSwitchCalibrations.Count;
        // Stay is expected to keep the panel open, and Exit to hide it without storing anything.
        Assert.Contains("Do you wish to exit", host.Run("click Canvas/Toolbar/DiscardChanges\nshow Modal"));
        Assert.DoesNotContain("Calibration (hidden)", host.Run("click Modal/Stay\nshow Canvas/Panels"));
        Assert.Contains("Calibration (hidden)", host.Run("click Canvas/Toolbar/DiscardChanges\nclick Modal/Exit\nshow Canvas/Panels"));
        Assert.Equal(stored, instrument.performedDigitalSwitchCalibrations.Count);

        // A reopened record closes with Back alone, with no dialog step in the script.
        Reopen(host, instrument, instrument.performedDigitalSwitchCalibrations[0]);
        Assert.Contains("Calibration (hidden)", host.Run("click Canvas/Toolbar/Back\nshow Canvas/Panels"));
    }

    [Fact]
    public void OnAMobileBuildEachSectionButtonShowsItsSectionAlone()
    {
        using var host = new TestHost(mobile: true);
        host.SignIn();
        Start(host, "PT-101");
        // On mobile only one section is shown at a time, so each button hides the other.
        string screen = host.Run("click Canvas/Panels/Calibration/Sections/Readings\nshow Canvas/Panels/Calibration");
        Assert.DoesNotContain("Form", screen);
        Assert.Contains("Graph", screen);
        screen = host.Run("click Canvas/Panels/Calibration/Sections/Details\nshow Canvas/Panels/Calibration");
        Assert.Contains("Form", screen);
        Assert.DoesNotContain("Graph", screen);
    }

    [Fact]
    public void FinalizeSignsAtOnceWithASignatureOnFileOtherwiseWithTheDrawing()
    {
        using var host = new TestHost();
        host.SignIn();
        InstrumentObject instrument = Start(host, "PT-101");
        // The default user is expected to have a signature on file, so Finalize saves at once and
        // no signature panel stays open.
        string panels = host.Run("click Canvas/Toolbar/Finalize\nshow Canvas/Panels");
        Assert.Contains("Signature (hidden)", panels);
        Assert.Contains("Calibration (hidden)", panels);
        Assert.Single(instrument.performedTransmitterCalibrations);

        Start(host, "PT-101");
        // Choosing the other conductor is expected to open the signature panel instead of saving.
        panels = host.Run("choose Canvas/Panels/Calibration/Form/Transmitter/calibrationConductor Ben Ngata\nclick Canvas/Toolbar/Finalize\nshow Canvas/Panels");
        Assert.DoesNotContain("Signature (hidden)", panels);
        // Saving before anything is drawn should store nothing new.
        host.Run("click Canvas/Toolbar/SaveChanges");
        Assert.Single(instrument.performedTransmitterCalibrations);
        host.Run("drag Signature/signaturePad 10,10 60,10");
        var drawn = new Texture2D(1, 1);
        Assert.True(drawn.LoadImage(StandIn.Scene.Get<SignaturePad>(ContextTarget.GetPanel<SignaturePanel>(), "signaturePad").GetSignature()));
        // The stroke runs from (10, 10) to (60, 10), so (35, 10) lies on it and (35, 30) stays
        // transparent.
        Assert.Equal(Color.black, drawn.GetPixel(35, 10));
        Assert.Equal(0, drawn.GetPixel(35, 30).a);
        panels = host.Run("click Canvas/Toolbar/SaveChanges\nshow Canvas/Panels");
        Assert.Contains("Signature (hidden)", panels);
        Assert.Contains("Calibration (hidden)", panels);
        // The second record, index 1, carries the conductor chosen for it.
        Assert.Equal("Ben Ngata", instrument.performedTransmitterCalibrations[1].baseObject.calibrationConductedBy.fullName);
    }

    [Fact]
    public void TheSignButtonFollowsTheChosenConductor()
    {
        using var host = new TestHost();
        host.SignIn("ben.ngata@example.com", "calibrate2");
        Start(host, "PT-101");
        // This user signed in with no signature on file, so the button asks for a drawing.
        Assert.Contains("DRAW SIGNATURE", host.Run("show Canvas/Toolbar/Finalize"));
        // Picking a conductor with a signature on file switches the label to FINALIZE, and picking
        // back switches it again.
        Assert.Contains("\"FINALIZE\"", host.Run("choose Canvas/Panels/Calibration/Form/Transmitter/calibrationConductor Ann Hill\nshow Canvas/Toolbar/Finalize"));
        Assert.Contains("DRAW SIGNATURE", host.Run("choose Canvas/Panels/Calibration/Form/Transmitter/calibrationConductor Ben Ngata\nshow Canvas/Toolbar/Finalize"));
    }

    [Fact]
    public void GetFieldValueGivesTheExportValueOfAField()
    {
        using var host = new TestHost();
        host.SignIn();
        InstrumentObject instrument = Start(host, "PT-101");
        host.Run("choose Canvas/Panels/Calibration/Form/Transmitter/failoutputValue Upscale\nclick Canvas/Toolbar/SaveChanges");
        ICalibrationDataObject saved = instrument.performedTransmitterCalibrations.Single();
        // Field names map to export values: the chosen fail state and the instrument's signal
        // ranges; an unknown name gives null.
        Assert.Equal("Upscale", saved.GetFieldValue("failState"));
        Assert.Equal("0-10 bar", saved.GetFieldValue("inputSignal"));
        Assert.Equal("4-20 mA", saved.GetFieldValue("outputSignal"));
        Assert.Null(saved.GetFieldValue("unknown"));
    }
}

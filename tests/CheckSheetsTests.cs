/*
 * xUnit tests drive the check-sheet panel through TestHost scripts of click, type, choose, drag
 * and show commands, then check both the text dump of the scene and the records stored on the
 * instrument. Start signs in when needed, opens one instrument and picks a sheet kind by its menu
 * button. It also stores the bound asset in a static field that Reopen and the assertions read
 * later. The tests cover the hazardous-area, loop and generic sheets, covering prefill, saving,
 * reopening into the same record, finalizing, signatures and discarding.
 */
using System;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class CheckSheetsTests
{
    const string Generic = "Pressure Equipment";

    /// <summary>
    /// Set by each Start call from SystemState.boundAsset; Reopen and the assertions read it, so
    /// Start must run before either.
    /// </summary>
    static InstrumentObject instrument;

    /// <summary>Signs in, opens PT-101's action menu and starts a sheet with the button of that name.</summary>
    static CreateCheckSheetPanel Start(TestHost host, string button)
    {
        // Only the first Start in a test signs in and navigates to PT-101, so a later Start in the
        // same test reuses the session and the instrument already open.
        if (InspecRealm.instance.GetUser() == null)
        {
            host.SignIn();
            host.Open("Harbour Dairy", "Northport", "Milk Powder", "PT-101");
        }
        // The button path is quoted so a kind whose name has a space, such as the generic
        // "Pressure Equipment", resolves as one path; the short wait lets the panel build before
        // it is read.
        host.Run($"click Canvas/Panels/Plant/actionMenu/menu/addCalibration\nclick \"Canvas/Panels/Plant/actionMenu/addCalibrationArea/{button}\"\nwait 0.1");
        instrument = SystemState.boundAsset;
        return ContextTarget.GetPanel<CreateCheckSheetPanel>();
    }

    static void Reopen(TestHost host, ICheckSheetCommonObject sheet)
    {
        // `as` yields null for hazardous-area and loop sheets, so only a generic sheet reaches the
        // window-pair argument.
        ContextTarget.ShowPanel<CreateCheckSheetPanel>().CreateCheckSheetWithExistingData(instrument, sheet, sheet as CheckSheetWindowPair);
        host.Run("wait 0.1");
    }

    [Fact]
    public void EachKindStartsPrefilledFromTheInstrumentAndDatedToday()
    {
        using var host = new TestHost();
        // Formatted with the current culture's short date pattern, which is what the prefilled
        // date field is expected to show.
        string today = DateTime.Now.ToShortDateString();
        // Each tuple holds the menu button, the header title the sheet should show, and one
        // checklist line that only that kind contains.
        foreach (var (kind, title, check) in new[] { ("hazardousAreaSheet", "HAZARDOUS AREA CHECKSHEET", "Barrier or isolator matches the drawing"),
            ("loopSheet", "LOOP CHECKSHEET", "Signal reaches the control system"), (Generic, "Pressure Equipment CHECKSHEET", "No leaks at the joints") })
        {
            Start(host, kind);
            string sheet = host.Run("show CheckSheet");
            Assert.Contains($"title \"{title}\"", host.Run("show Canvas/Header"));
            Assert.Contains("inputField [input \"PT-101\"]", sheet);
            Assert.Contains("inputField [input \"Dryer level 2\"]", sheet);
            Assert.Contains($"inputField [input \"{today}\"]", sheet);
            Assert.Contains(check, sheet);
            Assert.Contains("*Ann Hill*", sheet);
            // Only the generic sheet has a witness field, and it starts empty.
            if (kind == Generic)
                Assert.Contains("witness [input \"\"]", sheet);
            // Discarding after each kind keeps the instrument free of records, which the final
            // assertion relies on.
            host.Run("click Canvas/Toolbar/DiscardChanges");
        }
        Assert.Empty(instrument.AllPerformedActivities);
    }

    [Fact]
    public void TheProtectionSwitchSwapsTheChecklist()
    {
        using var host = new TestHost();
        Start(host, "hazardousAreaSheet");
        // The dump marks the currently selected switch button with "(off)", and a new
        // hazardous-area sheet starts on ex_I.
        Assert.Contains("ex_I [button] (off)", host.Run("show haSwitch(Clone)"));

        string sheet = host.Run("click haSwitch(Clone)/ex_ID\nshow subsectionChecklist(Clone)");
        Assert.Contains("ex_ID [button] (off)", sheet);
        Assert.Contains("\"Ex iD: intrinsic safety, dust\"", sheet);
        Assert.Contains("\"No dust build-up on the enclosure\"", sheet);
        // The closing quote in the pattern rules out a line ending in "intrinsic safety", while
        // "intrinsic safety, dust" still passes.
        Assert.DoesNotContain("intrinsic safety\"", sheet);

        sheet = host.Run("click haSwitch(Clone)/ex_NL\nwait 0.1\nshow subsectionChecklist(Clone)");
        Assert.Contains("\"Terminals tight\"", sheet);
        Assert.DoesNotContain("dust", sheet);
        // The ex_NL list builds three result columns, which matches the three stored column values
        // checked in the save test.
        Assert.Equal(3, ContextTarget.GetPanel<CreateCheckSheetPanel>().buildPoint.GetComponentsInChildren<BuilderHAColumn>().Length);
    }

    [Fact]
    public void SaveStoresTheSheetOnTheInstrumentAndCloses()
    {
        using var host = new TestHost();
        Start(host, "hazardousAreaSheet");
        // The trailing space types an empty string into the fifth build element, which clears the
        // model field. The "#n" suffixes are 1-based: haColumn(Clone)#2 is stored as
        // columnValues[1].
        host.Run("click ex_NL\ntype buildElement(Clone)#5/inputField \nclick haColumn(Clone)#2/result/fail\ntype haColumn(Clone)#2/comment loose terminal\n" +
            "choose haConductee(Clone)/conducteeDropdown Ben Ngata\nclick Canvas/Toolbar/SaveChanges");

        CheckSheetHazardousArea sheet = instrument.performedCheckSheetHA.Single();
        Assert.Equal("ex_NL", sheet.checkSheetSwitchValue);
        Assert.Equal(new[] { "", "Fail", "" }, sheet.columnValues.Select(c => c.result));
        Assert.Equal("loose terminal", sheet.columnValues[1].commentInputField);
        // Tag and manufacturer come prefilled from the instrument, and the model is empty because
        // the script cleared it.
        Assert.Equal(("PT-101", "Rosemount", ""), (sheet.baseData.tagIdentifier, sheet.baseData.manufacturer, sheet.baseData.model));
        Assert.Equal("Ben Ngata", sheet.baseData.calibrationConductedBy.fullName);
        Assert.Equal(DateTime.Today, sheet.Date.Date);
        Assert.Equal(6, sheet.linkingID.Length);
        Assert.Contains("message \"CHECKSHEET ADDED\"", host.Run("show Toast"));
        Assert.Contains("CheckSheet (hidden)", host.Run("show Canvas/Panels"));
    }

    [Fact]
    public void ASavedSheetOfEachKindReopensAndSavesIntoTheSameRecord()
    {
        using var host = new TestHost();
        Start(host, "hazardousAreaSheet");
        // haColumn(Clone)#3 maps to columnValues[2], and the notApplicable button is stored as
        // "N/A", as the final assertion shows.
        host.Run("click ex_ID\nclick haColumn(Clone)#3/result/notApplicable\ntype haColumn(Clone)#3/comment no label\nclick Canvas/Toolbar/SaveChanges");
        Start(host, "loopSheet");
        // On a loop sheet the fifth build element is the cable number, stored in
        // baseData.cableNumber.
        host.Run("type buildElement(Clone)#5/inputField C-17\nclick haColumn(Clone)#1/result/pass\nclick Canvas/Toolbar/SaveChanges");
        Start(host, Generic);
        // For generic sheets, remarks land in row2 and the pass/fail/N/A choice lands in row3 of
        // the same 1-based column. So #2 here is read back as columnValues[1].row3.
        host.Run("type ckColumnContent(Clone)#2/remarks dry\nclick ckColumnContent(Clone)#2/failPassNA/pass\n" +
            "type ckConductee(Clone)/witness Wendy Witt\ntype ckConductee(Clone)/witnessCompany Acme\nclick Canvas/Toolbar/SaveChanges");
        // Each kind is stored as its own record, so three saves give three activities.
        ICheckSheetCommonObject[] saved = instrument.AllPerformedActivities.OfType<ICheckSheetCommonObject>().ToArray();
        Assert.Equal(3, saved.Length);

        foreach (ICheckSheetCommonObject sheet in saved)
        {
            string link = sheet.linkingID;
            Reopen(host, sheet);
            string shown = host.Run("show CheckSheet");
            Assert.Contains("inputField [input \"PT-101\"]", shown);
            if (sheet is CheckSheetHazardousArea)
            {
                Assert.Contains("ex_ID [button] (off)", shown);
                Assert.Contains("comment [input \"no label\"]", shown);
                host.Run("type haColumn(Clone)#1/comment checked");
            }
            else if (sheet is CheckSheetLoop)
            {
                Assert.Contains("inputField [input \"C-17\"]", shown);
                Assert.Contains("pass [x]", shown);
                host.Run("type haColumn(Clone)#1/comment checked");
            }
            else
            {
                Assert.Contains("remarks [input \"dry\"]", shown);
                Assert.Contains("witness [input \"Wendy Witt\"]", shown);
                Assert.Contains("witnessCompany [input \"Acme\"]", shown);
                host.Run("type ckColumnContent(Clone)#1/remarks checked");
            }
            host.Run("click Canvas/Toolbar/SaveChanges");
            // The count staying at three proves that saving a reopened sheet updates its record
            // instead of adding one.
            Assert.Equal(3, instrument.AllPerformedActivities.Count());
            // The linking ID survives the re-save, so the reopened sheet is still tied to the same
            // record.
            Assert.Equal(link, sheet.linkingID);
        }
        CheckSheetHazardousArea ha = instrument.performedCheckSheetHA.Single();
        Assert.Equal(("ex_ID", "N/A", "no label", "checked"), (ha.checkSheetSwitchValue, ha.columnValues[2].result, ha.columnValues[2].commentInputField, ha.columnValues[0].commentInputField));
        Assert.Equal(("C-17", "Pass", "checked"), (instrument.performedCheckSheetLoop[0].baseData.cableNumber, instrument.performedCheckSheetLoop[0].columnValues[0].result, instrument.performedCheckSheetLoop[0].columnValues[0].commentInputField));
        CheckSheetWindowPair generic = instrument.performedGenericChecksheets.Single();
        Assert.Equal((Generic, "checked", "Pass", "Wendy Witt"), (generic.sheetType, generic.columnValues[0].row2, generic.columnValues[1].row3, generic.signeeWitness.user));
        // For a generic sheet, its ID and the base data's linking identifier are the same value.
        Assert.Equal(generic.ID, generic.baseData.linkingIdentifier);
    }

    [Fact]
    public void FinalizeSavesThenSignsThroughTheSignaturePanel()
    {
        using var host = new TestHost();
        Start(host, "loopSheet");
        Assert.Contains("label \"FINALIZE\"", host.Run("show Canvas/Toolbar/Finalize"));
        // Finalize stores the sheet before the signature panel appears, so the Pass result is
        // already saved although the panel is still open.
        host.Run("click haColumn(Clone)#1/result/pass\nclick Canvas/Toolbar/Finalize");
        Assert.Equal("Pass", instrument.performedCheckSheetLoop.Single().columnValues[0].result);
        Assert.DoesNotContain("Signature (hidden)", host.Run("show Canvas/Panels"));

        // Closing the signature window and finalizing again then signing and saving hides both
        // panels. The record count staying at one shows the second finalize updated the first
        // record.
        string panels = host.Run("click Canvas/Toolbar/CloseWindow\nclick Canvas/Toolbar/Finalize\ndrag Signature/signaturePad 10,10 80,30\nclick Canvas/Toolbar/SaveChanges\nshow Canvas/Panels");
        Assert.Contains("Signature (hidden)", panels);
        Assert.Contains("CheckSheet (hidden)", panels);
        Assert.Contains("message \"CHECKSHEET ADDED\"", host.Run("show Toast"));
        Assert.Single(instrument.performedCheckSheetLoop);
    }

    [Fact]
    public void TheWitnessSignsThroughTheSignaturePanelAndTheThirdPartyMayStayUnsigned()
    {
        using var host = new TestHost();
        Start(host, Generic);
        // The witness sign button opens the signature panel under its own header and returns to
        // the sheet after the signature is saved.
        host.Run("type ckConductee(Clone)/witness Wendy Witt\ntype ckConductee(Clone)/thirdParty Tom Tait\nclick ckConductee(Clone)/witnessSign");
        Assert.Contains("title \"WITNESS SIGNATURE\"", host.Run("show Canvas/Header"));
        host.Run("drag Signature/signaturePad 10,10 80,30\nclick Canvas/Toolbar/SaveChanges");
        // After signing, the witness button is relabelled so the signature can be replaced.
        Assert.Contains("label \"REDO SIGN\"", host.Run("show ckConductee(Clone)/witnessSign"));
        Assert.Contains($"title \"{Generic} CHECKSHEET\"", host.Run("show Canvas/Header"));
        host.Run("click Canvas/Toolbar/SaveChanges");

        CheckSheetWindowPair sheet = instrument.performedGenericChecksheets.Single();
        byte[] signature = sheet.signeeWitness.signatureData;
        Assert.NotEmpty(signature);
        // A third-party name can be saved without a signature, so its signature data stays null.
        Assert.Equal(("Tom Tait", null), (sheet.signeeThirdPartyInspector.user, sheet.signeeThirdPartyInspector.signatureData));
        Assert.Equal(DateTime.Today, sheet.Date.Date);

        Reopen(host, sheet);
        Assert.Contains("label \"REDO SIGN\"", host.Run("show ckConductee(Clone)/witnessSign"));
        host.Run("click Canvas/Toolbar/SaveChanges");
        // Reopening and saving without signing again keeps the witness's stored bytes unchanged
        // and leaves the third-party signature null.
        Assert.Equal(signature, sheet.signeeWitness.signatureData);
        Assert.Null(sheet.signeeThirdPartyInspector.signatureData);
    }

    [Fact]
    public void DiscardClosesWithoutStoring()
    {
        using var host = new TestHost();
        Start(host, "loopSheet");
        host.Run("type buildElement(Clone)#5/inputField C-17\nclick Canvas/Toolbar/DiscardChanges");
        Assert.Contains("CheckSheet (hidden)", host.Run("show Canvas/Panels"));
        Assert.Empty(instrument.AllPerformedActivities);
        Assert.DoesNotContain("CHECKSHEET ADDED", host.Run("show Toast"));
    }

    [Fact]
    public void FormBooleanReadsAndWritesItsToggle()
    {
        using var host = new TestHost();
        var form = Scene.Add<FormBoolean>("Form");
        // The "True" string value turns the toggle on, and clicking it flips the value read back.
        form.Set(new FormMakeupItem() { title = "Isolated", value = "True" });
        Assert.True(form.GetBoolValue());
        Assert.Contains("toggle [x]", host.Run("show Form"));
        host.Run("click Form/toggle");
        Assert.False(form.GetBoolValue());
        form.SetValue("true");
        Assert.False(form.toggle.isOn);
    }

    [Fact]
    public void ATemplatesOwnSwitchListsAreShown()
    {
        using var host = new TestHost();
        var panel = Start(host, "hazardousAreaSheet");
        var own = ScriptableObject.CreateInstance<CheckSheetScriptable>();
        // BuildHazards fills the switch sets first. The ex_I entry is then replaced so the panel
        // can only show "Own check" if it reads the lists from this template.
        own.BuildHazards();
        own.getSwitchSet.elementsBySwitchSet[CheckSheetScriptable.SwitchValue.ex_I] = new() { new CheckSheetTableElement() { description = "Own check" } };
        panel.CreateCheckSheet(instrument, own);
        Assert.Contains("description \"Own check\"", host.Run("wait 0.1\nshow subsectionChecklist(Clone)"));
    }
}

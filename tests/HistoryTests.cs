/*
 * Checks the instrument history list in the plant action menu: its cards for calibrations, check
 * sheets, imported PDFs and PDF jobs, the view filter, paging between a card's PDFs and jobs,
 * opening, remaking or downloading certificates, and deleting. Helpers write records straight into
 * the current realm after Switch has signed in, and Open then navigates to the instrument so the
 * list is built from them. The sample's two switch calibrations take cards 1 and 2, so records not
 * tied to them appear from card 3 on. Lines cuts the shown text down to one field so assertions
 * can compare its values in order.
 */
using System;
using System.IO;
using System.Linq;
using MongoDB.Bson;
using PdfSharp.Pdf;
using Xunit;

public class HistoryTests
{
    /// <summary>
    /// Path of the history list; Card builds each card's path from it.
    /// </summary>
    const string List = "Plant/actionMenu/menu/history/list";
    /// <summary>
    /// Date given to the jobs and sheets these tests add.
    /// </summary>
    static readonly DateTimeOffset May = new DateTimeOffset(2025, 5, 6, 10, 0, 0, TimeSpan.Zero);

    /// <summary>PS-301 as stored, after sign-in; its two switch calibrations are the sample's.</summary>
    static InstrumentObject Switch(TestHost host)
    {
        // Sign-in comes first because the instrument is read from the realm that sign-in makes
        // current.
        host.SignIn();
        return InspecRealm.instance.CurrentRealm.All<InstrumentObject>().First(i => i.tagIdentifier == "PS-301");
    }

    static void Open(TestHost host) => host.Open("Harbour Dairy", "Northport", "Boiler House", "PS-301");

    /// <summary>Signs a new calibration of the open instrument with the signature on file, then returns to its menu.</summary>
    static void Sign(TestHost host) =>
        host.Run("click Plant/actionMenu/menu/addCalibration\nclick Plant/actionMenu/addCalibrationArea/Calibration\nwait 0.1\nclick Canvas/Toolbar/Finalize\nwait 0.3\nclick Canvas/Toolbar/Back");

    /// <summary>
    /// Realm objects may only be changed inside a write transaction, so every change goes through
    /// here.
    /// </summary>
    static void Write(Action change) => InspecRealm.instance.CurrentRealm.Write(change);

    /// <summary>A one-page PDF (no text, so no fonts) at path.</summary>
    static void WritePdf(string path)
    {
        // Saving needs the target folder to exist.
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        using var document = new PdfDocument();
        document.AddPage();
        document.Save(path);
    }

    /// <summary>The certificate that signing a calibration records on the instrument, uploaded and with its local copy.</summary>
    static PDFCalibrationDataObject Certificate(InstrumentObject i, ICalibrationDataObject c)
    {
        // The name follows the tag, " _ ", the date in ToAWSFormat and ".pdf"; marking it uploaded
        // makes its card show a plain PDF icon.
        var pdf = new PDFCalibrationDataObject(i, c, c.Date, "PS-301 _ " + c.Date.ToAWSFormat() + ".pdf") { UploadedToS3 = true };
        // A valid local copy lets the card open it without downloading.
        WritePdf(pdf.localPath);
        Write(() => i.performedPDFCalibrations.Add(pdf));
        return pdf;
    }

    static JobPDFObject Job(InstrumentObject i, ObjectId calibration)
    {
        // The job is tied to its calibration by calibrationID; the random linkingID keeps jobs
        // distinct.
        var job = new JobPDFObject { calibrationID = calibration, linkingID = Guid.NewGuid().ToString(), instrument = i, Date = May };
        Write(() => i.pdfJobs.Add(job));
        return job;
    }

    static CheckSheetLoop Loop(InstrumentObject i)
    {
        // The fixed linkingID lets a PDF record name this sheet by the same value.
        var sheet = new CheckSheetLoop { linkingID = "loop-1", Date = May };
        // The signed-in user is set as conductor.
        sheet.baseData.calibrationConductedBy = InspecRealm.instance.GetUser();
        Write(() => i.performedCheckSheetLoop.Add(sheet));
        return sheet;
    }

    /// <summary>The trimmed lines of what is shown that start with the field's name.</summary>
    static string[] Lines(string shown, string field) =>
        shown.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith(field + " ") || l == field).ToArray();

    /// <summary>
    /// "#n" selects the nth cloned card in the list, counting from 1.
    /// </summary>
    static string Card(int n) => $"{List}/card(Clone)#{n}";

    [Fact]
    public void TheHistoryListsCalibrationsCheckSheetsPdfsAndPendingJobs()
    {
        // On a phone, which leaves the jobs it queues pending.
        using var host = new TestHost(mobile: true);
        InstrumentObject i = Switch(host);
        // Another instrument with no records shows the empty-list message.
        host.Open("Harbour Dairy", "Northport", "Milk Powder", "PT-101");
        Assert.Contains("noCalibrations \"NO CALIBRATIONS YET\"", host.Run("show Plant/actionMenu/menu/history"));

        // Certificate for calibration 1, pending job for calibration 2, a loop sheet, a generic
        // sheet, an imported PDF, a job for an unknown calibration, and an uploaded job.
        Certificate(i, i.performedDigitalSwitchCalibrations[0]);
        Job(i, i.performedDigitalSwitchCalibrations[1].ID);
        Loop(i);
        Write(() => i.performedGenericChecksheets.Add(new CheckSheetWindowPair { sheetType = "Pump check", Date = May }));
        Write(() => i.performedPDFCalibrations.Add(new PDFCalibrationDataObject(new IncomingPDFData { filePath = "/tmp/old.pdf", date = May, instrumentObject = i })));
        Job(i, ObjectId.GenerateNewId());
        Write(() => i.pdfJobs.Add(new JobPDFObject { status = "Uploaded", calibrationID = ObjectId.GenerateNewId() }));
        host.Run("click Canvas/Toolbar/Home");
        Open(host);

        string list = host.Run("show Plant/actionMenu/menu/history");
        // Six cards in order; the job-only card has an empty title and the uploaded job adds none.
        Assert.Equal(new[] { "titleObject \"CALIBRATION\"", "titleObject \"CALIBRATION\"", "titleObject \"LOOP CHECKSHEET\"",
            "titleObject \"PUMP CHECK\"", "titleObject \"IMPORTED CALIBRATION\"", "titleObject \"\"" }, Lines(list, "titleObject"));
        // Only the two sample calibrations' dates are checked, earlier first.
        Assert.Equal(new[] { "date \"04 Mar 2025\"", "date \"02 Sep 2025\"" }, Lines(list, "date").Take(2));
        Assert.Equal(new[] { "pdfTitle \"PDF\"", "pdfTitle \"Job - Pending\"", "pdfTitle \"PDF\"", "pdfTitle \"Job - Pending\"" }, Lines(list, "pdfTitle"));
        // The imported PDF shows not uploaded; both pending jobs show the job icon.
        Assert.Equal(new[] { "fileStateIcon <pdfSprite>", "fileStateIcon <existsAsJob>", "fileStateIcon <notUploaded>", "fileStateIcon <existsAsJob>" }, Lines(list, "fileStateIcon"));
        Assert.Equal(2, Lines(list, "checksheetButton [button]").Length);
        // Four cards have a raw-data or check-sheet button, so the imported and job-only cards
        // have neither.
        Assert.Equal(4, Lines(list, "rawDataButton [button]").Length + Lines(list, "checksheetButton [button]").Length);
        Assert.Contains("noCalibrations (hidden)", list);
    }

    [Fact]
    public void TheViewButtonsShowAllOrOnlyCalibrationsOrOnlyCheckSheets()
    {
        using var host = new TestHost(mobile: true);
        InstrumentObject i = Switch(host);
        Job(i, i.performedDigitalSwitchCalibrations[1].ID);
        CheckSheetLoop sheet = Loop(i);
        // The PDF belongs to the sheet through the shared linkingID.
        var pdf = new PDFCalibrationDataObject(i, sheet, "loop.pdf") { linkingID = sheet.linkingID };
        Write(() => i.performedPDFCalibrations.Add(pdf));
        Open(host);
        string view = "Plant/actionMenu/menu/history/viewSelect/";

        string list = host.Run($"click {view}calibrationsOnly\nshow {List}");
        // Calibrations only shows both calibrations with no PDF button, though calibration 2 has a
        // pending job.
        Assert.Equal(new[] { "titleObject \"CALIBRATION\"", "titleObject \"CALIBRATION\"" }, Lines(list, "titleObject"));
        Assert.Empty(Lines(list, "pdfButton [button]"));
        // The selected view's button backing gets a border width of 5.
        Assert.Equal(5, UnityEngine.Object.FindObjectOfType<UIActionMenuPreviousCalibrationsViewSelect>()
            .buttonsByViewSelect[UIActionMenuPreviousCalibrationsViewSelect.ViewSelect.calibrationsOnly].backing.BorderWidth);

        list = host.Run($"click {view}checksheetsOnly\nshow {List}");
        Assert.Equal(new[] { "titleObject \"LOOP CHECKSHEET\"" }, Lines(list, "titleObject"));
        // Check sheets only shows the loop sheet with its linked PDF.
        Assert.Equal(new[] { "pdfTitle \"PDF\"" }, Lines(list, "pdfTitle"));

        list = host.Run($"click {view}all\nshow {List}");
        Assert.Equal(3, Lines(list, "titleObject").Length);
        // All shows three cards: the job on calibration 2, then the sheet's PDF.
        Assert.Equal(new[] { "pdfTitle \"Job - Pending\"", "pdfTitle \"PDF\"" }, Lines(list, "pdfTitle"));

        // The chained assignment flags both the sheet and its PDF, leaving the check-sheet view
        // empty.
        Write(() => sheet.isDeleted = pdf.isDeleted = true);
        Assert.Contains("noCalibrations \"NO CALIBRATIONS YET\"", host.Run($"click {view}checksheetsOnly\nshow Plant/actionMenu/menu/history"));
    }

    [Fact]
    public void TheArrowsPageThroughACardsPdfsAndJobs()
    {
        using var host = new TestHost(mobile: true);
        InstrumentObject i = Switch(host);
        Certificate(i, i.performedDigitalSwitchCalibrations[0]);
        Job(i, i.performedDigitalSwitchCalibrations[0].ID);
        Open(host);

        string card = host.Run("show " + Card(1));
        // A card with a PDF and a job shows its last entry first, so the right arrow is off at
        // 2/2.
        Assert.Contains("pdfTitle \"2/2 - Job - Pending\"", card);
        Assert.Contains("fileStateIcon <existsAsJob>", card);
        Assert.Contains("rightButtonPDF [button] (off)", card);
        card = host.Run($"click {Card(1)}/buttonBase/leftButtonPDF\nshow {Card(1)}");
        Assert.Contains("pdfTitle \"1/2 - PDF\"", card);
        Assert.Contains("fileStateIcon <pdfSprite>", card);
        // Paging left reaches 1/2, the PDF, where the left arrow turns off.
        Assert.Contains("leftButtonPDF [button] (off)", card);
        // The newline proves no "(off)" follows, so the right arrow is on again.
        Assert.Contains("rightButtonPDF [button]\n", card);
        Assert.Contains("2/2 - Job", host.Run($"click {Card(1)}/buttonBase/rightButtonPDF\nshow {Card(1)}"));
    }

    [Fact]
    public void AJobWithoutALinkingIdGoesToTheCardOfItsCalibration()
    {
        using var host = new TestHost(mobile: true);
        InstrumentObject i = Switch(host);
        // At the plant with no instrument chosen, an asset update leaves the history alone.
        host.Run("click \"Canvas/Panels/Home/clients/Harbour Dairy\"\nclick \"Canvas/Panels/Home/sites/Northport/plants/Boiler House\"");
        // Raised while a plant is shown but no instrument is bound.
        SystemState.OnDomainUpdated.Invoke("PS-301", SystemState.Position.Asset);
        host.Run("click Canvas/Toolbar/Home");
        // A job with no linkingID, matched only by calibrationID, to calibration 2.
        Write(() => i.pdfJobs.Add(new JobPDFObject { calibrationID = i.performedDigitalSwitchCalibrations[1].ID, instrument = i, Date = May, status = "Pending" }));
        Open(host);
        Assert.DoesNotContain("pdfTitle", host.Run("show " + Card(1)));
        // The job shows on calibration 2's card and not on card 1.
        Assert.Contains("pdfTitle \"Job - Pending\"", host.Run("show " + Card(2)));
    }

    [Fact]
    public void ASignedCertificateOpensInTheViewerAndAnInvalidOneIsDeletedAndMarkedNotUploaded()
    {
        using var host = new TestHost();
        InstrumentObject i = Switch(host);
        Open(host);
        // Signing adds a third card with its certificate, so it is Card(3).
        Sign(host);
        PDFCalibrationDataObject pdf = i.performedPDFCalibrations.Single();
        Assert.Contains("fileStateIcon <pdfSprite>", host.Run("show " + Card(3)));

        host.Run($"click {Card(3)}/pdfButton");
        // The viewer label shows the file name and its page count.
        Assert.Matches("label \"PS-301 _ [0-9-]+\\.pdf: 1 page\"", host.Run("show Canvas/Panels/ViewPDF"));

        // 100 'x' characters replace the file so it no longer parses as a PDF.
        File.WriteAllText(pdf.localPath, new string('x', 100));
        host.Run("click Canvas/Toolbar/CloseWindow");
        // Opening it now shows a toast, deletes the local file and clears UploadedToS3, so the
        // icon turns to not uploaded.
        string shown = host.Run($"click {Card(3)}/pdfButton\nshow Toast\nshow {Card(3)}");
        Assert.Contains("INVALID PDF", shown);
        Assert.Contains("fileStateIcon <notUploaded>", shown);
        Assert.False(File.Exists(pdf.localPath));
        Assert.False(pdf.UploadedToS3);
    }

    [Fact]
    public void AnAttachedPdfWhoseLocalCopyIsGoneIsDownloadedFromS3()
    {
        using var host = new TestHost();
        InstrumentObject i = Switch(host);
        string file = Path.Combine(host.settings.DataFolder, "PS-301 certificate 2024-03-15.pdf");
        WritePdf(file);
        Open(host);
        host.Run("click Plant/actionMenu/menu/addCalibration");
        // The attached file is uploaded and recorded as the instrument's only PDF.
        AttachmentsTests.AttachPdfs(host, file);
        host.Run("click AttachPDF/uploadPDFS\nwait 0.3\nclick Canvas/Toolbar/Back");
        PDFCalibrationDataObject pdf = Assert.Single(i.performedPDFCalibrations);
        // The cloud icon marks a PDF held only in S3.
        Assert.Contains("fileStateIcon <cloudSprite>", host.Run("show " + Card(3)));

        // The first click downloads the copy; the wait lets it finish before the card is read
        // again.
        string card = host.Run($"click {Card(3)}/pdfButton\nwait 0.2\nshow {Card(3)}");
        Assert.Contains("fileStateIcon <pdfSprite>", card);
        Assert.True(Util.IsPdfValid(pdf.localPath));
        // With the local copy present, a second click opens the viewer.
        host.Run($"click {Card(3)}/pdfButton");
        Assert.Contains("label \"PS-301 certificate 2024-03-15.pdf: 1 page\"", host.Run("show Canvas/Panels/ViewPDF"));
    }

    [Fact]
    public void ACertificateNeverUploadedIsMadeAgainAndUploaded()
    {
        using var host = new TestHost();
        InstrumentObject i = Switch(host);
        Open(host);
        // With the bucket folder deleted, the upload during signing fails, leaving UploadedToS3
        // false.
        string bucket = AttachmentsTests.S3(host, "");
        Directory.Delete(bucket, true);
        Sign(host);
        // Restored so the later retry can upload.
        Directory.CreateDirectory(bucket);
        PDFCalibrationDataObject pdf = i.performedPDFCalibrations.Single();
        Assert.False(pdf.UploadedToS3);
        // Without the local copy the card can only offer to remake it.
        File.Delete(pdf.localPath);
        host.Run("click Canvas/Toolbar/Home");
        Open(host);
        Assert.Contains("fileStateIcon <notUploaded>", host.Run("show " + Card(3)));

        // Clicking remakes the certificate and uploads it; the wait covers both steps.
        string card = host.Run($"click {Card(3)}/pdfButton\nwait 0.3\nshow {Card(3)}");
        Assert.Contains("fileStateIcon <pdfSprite>", card);
        Assert.True(pdf.UploadedToS3);
        // The same record is updated in place, not replaced.
        Assert.Same(pdf, i.performedPDFCalibrations.Single());
        // The uploaded file's text holds the signer's name.
        Assert.Contains("Ann Hill", PdfTests.Text(AttachmentsTests.S3(host, pdf.localAndS3Path)));
    }

    [Fact]
    public void ACheckSheetsPdfNeverUploadedIsMadeAgainFromTheSheet()
    {
        using var host = new TestHost();
        InstrumentObject i = Switch(host);
        CheckSheetLoop sheet = Loop(i);
        // A PDF record for the sheet with no file on disk and never uploaded.
        var old = new PDFCalibrationDataObject(i, sheet, "loop.pdf") { linkingID = sheet.linkingID };
        Write(() => i.performedPDFCalibrations.Add(old));
        Open(host);

        string card = host.Run($"click {Card(3)}/pdfButton\nwait 0.3\nshow {Card(3)}");
        // Unlike a calibration certificate, the old record is flagged deleted and a new one made
        // from the sheet.
        Assert.True(old.isDeleted);
        PDFCalibrationDataObject made = i.performedPDFCalibrations.Single(p => !p.isDeleted);
        Assert.True(made.UploadedToS3);
        // The new record is bound to the sheet's ID.
        Assert.Equal(sheet.ID, made.boundCalibration);
        Assert.Equal(new[] { "pdfTitle \"PDF\"" }, Lines(card, "pdfTitle"));
    }

    [Fact]
    public void ACardOpensItsRawDataOrItsCheckSheet()
    {
        using var host = new TestHost();
        Switch(host);
        Open(host);
        // The fifth built field gets "C-17" and the sheet is saved, adding card 3.
        host.Run("click Plant/actionMenu/menu/addCalibration\nclick Plant/actionMenu/addCalibrationArea/loopSheet\nwait 0.1\n"
            + "type buildElement(Clone)#5/inputField C-17\nclick Canvas/Toolbar/SaveChanges\nwait 0.1\nclick Canvas/Toolbar/Back");

        host.Run($"click {Card(3)}/checksheetButton\nwait 0.1");
        Assert.Contains("title \"LOOP CHECKSHEET\"", host.Run("show Canvas/Header"));
        // The sheet reopens with the value saved.
        Assert.Contains("inputField [input \"C-17\"]", host.Run("show CheckSheet"));

        // Discarding and confirming Exit leaves the sheet before calibration 2's raw data is
        // opened.
        host.Run($"click Canvas/Toolbar/DiscardChanges\nclick Modal/Exit\nclick {Card(2)}/rawDataButton\nwait 0.1");
        Assert.Contains("title \"CALIBRATION RECORD\"", host.Run("show Canvas/Header"));
        string form = host.Run("show Canvas/Panels/Calibration/Form/DigitalSwitch");
        // Asterisks mark the conductor selected in the form.
        Assert.Contains("calibrationConductor [Ann Hill | *Ben Ngata*]", form);
        Assert.Contains("date [input \"02 Sep 2025\"]", form);

        string back = host.Run("click Canvas/Toolbar/Attach\nclick Canvas/Toolbar/CloseWindow\nshow Canvas/Header\nshow Canvas/Toolbar");
        Assert.Contains("title \"CALIBRATION RECORD\"", back);
        // Closing the attach window returns to the record with its toolbar unchanged.
        Assert.Contains("Attach [button]\n  Back [button]", back);
    }

    [Fact]
    public void DeleteAsksThenFlagsTheCardsRecordsAndRebuildsTheList()
    {
        using var host = new TestHost();
        InstrumentObject i = Switch(host);
        DigitalSwitchCalibrationDataObject calibration = i.performedDigitalSwitchCalibrations[0];
        PDFCalibrationDataObject pdf = Certificate(i, calibration);
        Open(host);

        // Card 1 holds the calibration and its certificate, so the prompt counts 2.
        Assert.StartsWith("message \"Delete 2 related items?", host.Run($"click {Card(1)}/deleteButton\nshow Modal/message").Trim());
        // Answering No flags nothing.
        host.Run("click Modal/No");
        Assert.False(calibration.isDeleted);
        string list = host.Run($"click {Card(1)}/deleteButton\nclick Modal/Yes\nshow {List}");
        Assert.True(calibration.isDeleted && pdf.isDeleted);
        // After Yes both records are flagged and the rebuilt list keeps only calibration 2.
        Assert.Equal(new[] { "date \"02 Sep 2025\"" }, Lines(list, "date"));
    }

    [Fact]
    public void DeletingAnImportedPdfOrAJobOnlyCardCountsEachRecordOnce()
    {
        using var host = new TestHost(mobile: true);
        InstrumentObject i = Switch(host);
        Write(() => i.performedPDFCalibrations.Add(new PDFCalibrationDataObject(new IncomingPDFData { filePath = "/tmp/old.pdf", date = May, instrumentObject = i })));
        JobPDFObject job = Job(i, ObjectId.GenerateNewId());
        Open(host);
        // The imported PDF card holds one record, so the prompt counts 1.
        Assert.StartsWith("message \"Delete 1 related item?", host.Run($"click {Card(3)}/deleteButton\nshow Modal/message").Trim());
        host.Run($"click Modal/No\nclick {Card(4)}/deleteButton\nclick Modal/Yes");
        Assert.True(job.isDeleted);
        // Deleting the job-only card flags the job and leaves three cards: two calibrations and
        // the imported PDF.
        Assert.Equal(3, Lines(host.Run("show " + List), "titleObject").Length);
    }
}

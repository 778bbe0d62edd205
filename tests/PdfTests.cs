/*
 * Drives the app with scripted clicks and typing to sign calibrations and check sheets. It then
 * reads each certificate PDF back with PDFsharp and checks its text, its page count, its upload
 * record and that it matches the uploaded copy byte for byte. Each test builds its own TestHost,
 * signs in, and reads results from InspecRealm's current realm after the script has run. The
 * mobile tests sign on a phone build, so only a pending job is written. Switching the scene
 * platform to a desktop one then lets later frames assign, render and upload that job, and the
 * job's status changes are recorded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Content;
using PdfSharp.Pdf.Content.Objects;
using PdfSharp.Pdf.IO;
using Realms;
using StandIn;
using UnityEngine;
using Xunit;

public class PdfTests
{
    static readonly DateTimeOffset When = new DateTimeOffset(2024, 5, 14, 10, 0, 0, TimeSpan.Zero);

    /// <summary>The strings that the PDF's pages draw, one a line (read with PDFsharp).</summary>
    public static string Text(string path)
    {
        // Walks the pages in order and parses each page's content stream into a tree of content
        // objects. Every Tj string goes on its own line, so callers can search the result with
        // Contains or split it on '\n'.
        var text = new StringBuilder();
        using PdfDocument document = PdfReader.Open(path, PdfDocumentOpenMode.ReadOnly);
        foreach (PdfPage page in document.Pages)
            Collect(ContentReader.ReadContent(page), text);
        return text.ToString();
    }

    /// <summary>
    /// Recurses depth-first into nested sequences and keeps only Tj operators, reading their first
    /// operand as a string. Any other operator adds nothing to the text.
    /// </summary>
    static void Collect(CObject o, StringBuilder text)
    {
        if (o is COperator op && op.OpCode.Name == "Tj")
            text.AppendLine(((CString)op.Operands[0]).Value);
        else if (o is CSequence sequence)
            foreach (CObject child in sequence)
                Collect(child, text);
    }

    /// <summary>
    /// Evaluated on every access, so it follows whichever realm the current host's scene has open.
    /// </summary>
    static Realm Realm => InspecRealm.instance.CurrentRealm;

    /// <summary>
    /// Prefix of the calibration form's fields; the sub-form name (Transmitter, ControlValve,
    /// DigitalSwitch) and the field name are appended to it.
    /// </summary>
    const string Form = "Canvas/Panels/Calibration/Form/";
    /// <summary>
    /// Tests append #n to this path to address one of the cloned graph rows, such as #2 for a
    /// reading.
    /// </summary>
    const string Rows = "Canvas/Panels/Calibration/Graph/Rows/Row(Clone)";

    /// <summary>Starts a calibration of the tag on its calibration screen, dated 14 May 2024, with notes.</summary>
    static InstrumentObject Start(TestHost host, string plant, string tag, string form, string notes)
    {
        // Goes back to the home panel first, so Open starts from the client list even when an
        // earlier calibration left another panel showing.
        host.Run("click Canvas/Toolbar/Home");
        host.Open("Harbour Dairy", "Northport", plant, tag);
        // The short wait lets the calibration form appear before its date and notes fields are
        // typed into.
        host.Run($"click Plant/actionMenu/menu/addCalibration\nclick Plant/actionMenu/addCalibrationArea/Calibration\nwait 0.1\n" +
            $"type {Form}{form}/date 14 May 2024\ntype {Form}{form}/notes {notes}");
        // After Open this is the instrument whose tag was just searched and opened.
        return InspecRealm.instance.GetSelectedInstrument();
    }

    /// <summary>The certificate in the instrument's client/site/plant/tag/date folder.</summary>
    static string Certificate(string plant, string tag, string name)
    {
        // Builds the date folder from the parsed date's calendar date, converted to local time and
        // formatted with ToAWSFormat, so callers pass only the plant, tag and file name.
        DateTimeOffset date = Util.ParseOffsetDate("14 May 2024");
        return Path.Combine(Constants.clientLocation, "Harbour Dairy", "Northport", plant, tag, date.Date.ToLocalTime().ToAWSFormat(), name);
    }

    [Fact]
    public void SigningACalibrationOfEachTypeUploadsAndRecordsItsCertificate()
    {
        using var host = new TestHost();
        host.SignIn();
        // Each row names the form to fill and gives a script that enters one reading (plus a
        // stroke timing test for the valve). It also lists strings the certificate must show, such
        // as that form's column heading and the typed notes.
        var signed = new (string plant, string tag, string form, string readings, string[] shown)[]
        {
            ("Milk Powder", "PT-101", "Transmitter", $"type {Rows}#2/foundMa 8.1", new[] { "Output as found", "8.1", "Zero trimmed" }),
            ("Milk Powder", "FCV-201", "ControlValve", $"type {Rows}#2/foundPercentage 25.4\nclick {Form}ControlValve/timing\ntype {Form}ControlValve/valveStrokeOpen 4.5",
                new[] { "Position %", "25.4", "Valve Stroke Timing Test", "4.5 s", "Zero trimmed" }),
            ("Boiler House", "PS-301", "DigitalSwitch", $"click {Rows}#1/leftLocal", new[] { "Pressure Applied", "Fail", "Zero trimmed" }),
        };
        // All three are signed before any is checked, so every check runs against a realm that
        // holds all three records.
        foreach (var (plant, tag, form, readings, shown) in signed)
        {
            Start(host, plant, tag, form, "Zero trimmed");
            // Finalize signs the calibration, and the wait gives PDF creation and upload time to
            // finish before the next tag is opened.
            host.Run(readings + "\nclick Canvas/Toolbar/Finalize\nwait 0.2");
        }

        foreach (var (plant, tag, form, readings, shown) in signed)
        {
            // A calibration certificate is named as the tag, " _ " and the formatted date.
            string pdf = Certificate(plant, tag, tag + " _ 2024-05-14.pdf");
            string text = Text(pdf);
            // The strings every certificate shares are added to each form's own list: the tag, the
            // client, the signer line and the page footer.
            foreach (string s in shown.Concat(new[] { tag, "Harbour Dairy", "Name: Ann Hill", "Page 1" }))
                Assert.Contains(s, text);
            InstrumentObject instrument = Realm.All<InstrumentObject>().First(i => i.tagIdentifier == tag);
            // Single also proves that signing made exactly one PDF record for the instrument.
            PDFCalibrationDataObject record = instrument.performedPDFCalibrations.Single();
            Assert.True(record.UploadedToS3);
            // boundCalibration links the PDF record to the calibration it was made from, and the
            // notes typed in Start must have reached that calibration.
            Assert.Equal("Zero trimmed", instrument.performedCalibrations.Single(c => c.ID == record.boundCalibration).baseObject.notes);
            // The local PDF must match, byte for byte, the copy that AttachmentsTests.S3 resolves
            // from the record's path.
            Assert.Equal(File.ReadAllBytes(pdf), File.ReadAllBytes(AttachmentsTests.S3(host, record.localAndS3Path)));
        }
    }

    /// <summary>Starts the sheet of that start button on PT-101's action menu, fills it and signs it through the signature panel.</summary>
    static string SignSheet(string button, string fill) =>
        $"click Canvas/Panels/Plant/actionMenu/menu/addCalibration\nclick \"Canvas/Panels/Plant/actionMenu/addCalibrationArea/{button}\"\nwait 0.1\n{fill}\n" +
        "click Canvas/Toolbar/Finalize\ndrag Signature/signaturePad 10,10 80,30";

    [Fact]
    public void SigningACheckSheetOfEachKindUploadsAndRecordsItsPdf()
    {
        using var host = new TestHost();
        host.SignIn();
        host.Open("Harbour Dairy", "Northport", "Milk Powder", "PT-101");
        // Each kind pairs an action-menu button with a fill script and the check sheet's class
        // name. That class name is also written into the PDF's file name.
        var kinds = new (string button, string fill, string kind, string[] shown)[]
        {
            ("hazardousAreaSheet", "click haSwitch(Clone)/ex_ID\nclick haColumn(Clone)#3/result/fail\ntype haColumn(Clone)#3/comment label faded", "CheckSheetHazardousArea",
                new[] { "HAZARDOUS AREA", "Ex iD: intrinsic safety, dust", "Cable glands tight and sealed", "Certificate label readable\nFail\nlabel faded", "Name: Ann Hill" }),
            ("loopSheet", "click haColumn(Clone)#1/result/pass\ntype haColumn(Clone)#2/comment loop ok", "CheckSheetLoop",
                new[] { "LOOP CHECK", "Wiring matches the loop drawing", "Pass", "loop ok", "Name: Ann Hill" }),
            ("Pressure Equipment", "type ckColumnContent(Clone)#2/remarks dry\ntype ckConductee(Clone)/witness Wendy Witt", "CheckSheetWindowPair",
                new[] { "PRESSURE EQUIPMENT", "No leaks at the joints", "dry", "WITNESSED BY", "Wendy Witt", "Ann Hill" }),
        };
        // All sheets go on one instrument, and each is followed by SaveChanges and a wait.
        foreach (var (button, fill, kind, shown) in kinds)
            host.Run(SignSheet(button, fill) + "\nclick Canvas/Toolbar/SaveChanges\nwait 0.2");

        InstrumentObject instrument = Realm.All<InstrumentObject>().First(i => i.tagIdentifier == "PT-101");
        foreach (var (button, fill, kind, shown) in kinds)
        {
            // The folder and file name need the sheet's own stored date, so it is read from the
            // activity whose runtime type name equals the kind. Single fails if two sheets of one
            // kind were saved.
            DateTimeOffset date = instrument.AllPerformedActivities.OfType<ICheckSheetCommonObject>().Single(s => s.GetType().Name == kind).Date;
            // Unlike a certificate, a sheet's file name puts the kind between underscores and uses
            // the full formatted date, not only the day.
            string pdf = Path.Combine(Constants.clientLocation, "Harbour Dairy", "Northport", "Milk Powder", "PT-101", date.Date.ToLocalTime().ToAWSFormat(), $"PT-101 _{kind}_ {date.ToAWSFormat()}.pdf");
            string text = Text(pdf);
            foreach (string s in shown.Concat(new[] { "PT-101", "Harbour Dairy", "INSPECTION CHECKS" }))
                Assert.Contains(s, text);
            // PT-101 now has several PDF records, so the record is picked by the file name its
            // path ends with.
            PDFCalibrationDataObject record = instrument.performedPDFCalibrations.Single(p => p.localAndS3Path.EndsWith(Path.GetFileName(pdf)));
            Assert.True(record.UploadedToS3);
            Assert.Equal(PDFCalibrationDataObject.PDFType.Checksheet, record.PDFValueType);
            Assert.Equal(File.ReadAllBytes(pdf), File.ReadAllBytes(AttachmentsTests.S3(host, record.localAndS3Path)));
        }
    }

    [Fact]
    public void ALongCalibrationRunsOntoASecondPageWithItsHeader()
    {
        using var host = new TestHost();
        host.SignIn();
        // With the point count raised to 40 the graph has 40 rows, and the test expects the table
        // to spill onto a second page.
        Realm.Write(() => Realm.All<InstrumentObject>().First(i => i.tagIdentifier == "PT-101").calibrationPoints = 40);
        Start(host, "Milk Powder", "PT-101", "Transmitter", "Forty points");
        // Only row 39 gets a reading, so 19.7 is expected after the second page's footer.
        host.Run($"type {Rows}#39/foundMa 19.7\nclick Canvas/Toolbar/Finalize\nwait 0.2");

        string pdf = Certificate("Milk Powder", "PT-101", "PT-101 _ 2024-05-14.pdf");
        using (PdfDocument document = PdfReader.Open(pdf, PdfDocumentOpenMode.ReadOnly))
            Assert.Equal(2, document.PageCount);
        string[] text = Text(pdf).Split('\n');
        // The five strings after "Page 2" must be the second page's repeated header: the tag,
        // client and date line, a continuation title, then the first three column headings.
        int second = Array.IndexOf(text, "Page 2");
        // Requiring a value above zero also rules out a missing footer, for which IndexOf gives
        // -1.
        Assert.True(second > 0);
        Assert.Equal(new[] { "Tag: PT-101    Client: Harbour Dairy    Date: 14 May 2024", "Calibration (cont)", "Input", "Ideal output", "Output as found" },
            text.Skip(second + 1).Take(5));
        Assert.Contains("19.7", text.Skip(second));
    }

    [Fact]
    public void TheSwitchesAsLeftStateIsItsOwn()
    {
        using var host = new TestHost();
        // A single row whose as-found state is false and whose as-left state is true. The two
        // checkbox images must therefore differ, which shows that the as-left column reflects its
        // own value.
        var d = new DigitalSwitchCalibrationDataObject();
        d.values.Add(new GraphRowDigitalSwitchDataObject { foundLocal = false, leftLocal = true });
        // Both values of the pressure-switch flag must give the same images.
        foreach (bool pressureSwitch in new[] { false, true })
        {
            // The row at index 2 of insertValues is read. In it, column 1 must hold the empty box
            // for false and column 2 the ticked box for true, each as the column's first item.
            List<List<PDFColumn>> row = PDFInstrumentUtility.ReadCalibration(d, pressureSwitch).insertValues[2];
            Assert.Same(PDFCreator.static_checkboxEmpty, ((PDFColumnImage)row[1][0]).image);
            Assert.Same(PDFCreator.static_checkboxTick, ((PDFColumnImage)row[2][0]).image);
        }
    }

    /// <summary>
    /// The phone presses the toolbar option that signs, without the frame after the click: no PDF,
    /// and a pending job that the phone cannot take. From then on the process is the desktop, which
    /// the job's insert reaches on the next frame, as sync would bring it; returns the statuses
    /// that the job then goes through.
    /// </summary>
    static List<string> SignOnThePhone(TestHost host, ContextOptions.ContextOption option, string kind)
    {
        // Invoking onClick directly runs the option's handler without letting a frame pass, so
        // nothing scheduled for a later frame has happened yet.
        Constants.instance.contextOptions.ContextsOptionsByBase[option].GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        JobPDFObject job = Realm.All<JobPDFObject>().Single();
        // The claim is attempted while the platform is still mobile. The assert that follows shows
        // it leaves the job pending and unassigned.
        InspecRealm.instance.AttemptToClaimJob(job);
        Assert.Equal(("Pending", null, kind), (job.status, job.assignedTo, job.calibrationType));
        Assert.Same(job, InspecRealm.instance.GetSelectedInstrument().pdfJobs.Single());
        // No client folder yet means no PDF has been written on the phone.
        Assert.False(Directory.Exists(Constants.clientLocation));

        // From here on, later frames run as a Windows player, so the desktop path handles the job.
        Scene.Platform = RuntimePlatform.WindowsPlayer;
        var statuses = new List<string>();
        // Every property change is recorded, with null for anything other than status. The nulls
        // are dropped on return, so the list holds the status values in the order they were set.
        job.PropertyChanged += (s, e) => statuses.Add(e.PropertyName == nameof(job.status) ? job.status : null);
        host.Run("wait 0.3");
        // The job must end up assigned to this computer's ID.
        Assert.Equal(Util.GetComputerID(), job.assignedTo);
        return statuses.Where(s => s != null).ToList();
    }

    /// <summary>
    /// A phone run signs and leaves a pending job in the realm file; a later desktop run on that
    /// file takes the job when it signs in.
    /// </summary>
    [Fact]
    public void OnAMobileBuildSigningQueuesAJobThatADesktopTakesAtSignInAndUploads()
    {
        // The realm is copied out before the phone host is disposed, because Dispose deletes the
        // host's data folder and the realm file inside it.
        string realmFile = Path.GetTempFileName();
        using (var phone = new TestHost(mobile: true))
        {
            phone.SignIn();
            Start(phone, "Milk Powder", "PT-101", "Transmitter", "Zero trimmed");
            phone.Run($"type {Rows}#2/foundMa 8.1\nclick Canvas/Toolbar/Finalize\nwait 0.3");
            JobPDFObject pending = Realm.All<JobPDFObject>().Single();
            Assert.Equal(("Pending", null), (pending.status, pending.assignedTo));
            File.Copy(phone.settings.RealmFile, realmFile, true);
        }

        // The desktop host starts from a copy of the phone's realm, placed in the host's own new
        // folder.
        using var host = new TestHost(realmFile: realmFile);
        host.SignIn(email: "ben.ngata@example.com", password: "calibrate2");
        // The wait gives the job, taken at sign-in, time to render and upload.
        host.Run("wait 0.3");
        JobPDFObject job = Realm.All<JobPDFObject>().Single();
        Assert.Equal(("Uploaded", Util.GetComputerID()), (job.status, job.assignedTo));
        Assert.Contains("8.1", Text(Certificate("Milk Powder", "PT-101", "PT-101 _ 2024-05-14.pdf")));
        Assert.True(job.instrument.performedPDFCalibrations.Single().UploadedToS3);
        File.Delete(realmFile);
    }

    [Fact]
    public void ACheckSheetsJobIsFoundByItsKindAndRenderedOnTheDesktop()
    {
        using var host = new TestHost(mobile: true);
        host.SignIn();
        host.Open("Harbour Dairy", "Northport", "Milk Powder", "PT-101");
        // SignSheet fills and signs the loop sheet. SignOnThePhone then presses SaveChanges
        // without a frame, so the job stays pending until the platform switches.
        host.Run(SignSheet("loopSheet", "type haColumn(Clone)#2/comment loop ok"));

        List<string> statuses = SignOnThePhone(host, ContextOptions.ContextOption.SaveChanges, "CheckSheetLoop");
        // The statuses must be set in exactly this order, ending with Uploaded.
        Assert.Equal(new[] { "In Progress", "Assigned", "Creating PDF", "Uploading", "Uploaded" }, statuses);
        PDFCalibrationDataObject record = InspecRealm.instance.GetSelectedInstrument().performedPDFCalibrations.Single();
        Assert.True(record.UploadedToS3);
        // The check is made against the uploaded copy, not the local file.
        Assert.Contains("loop ok", Text(AttachmentsTests.S3(host, record.localAndS3Path)));
    }

    [Fact]
    public void AJobWhoseUploadFailsIsNotReportedUploaded()
    {
        using var host = new TestHost(mobile: true);
        host.SignIn();
        Start(host, "Milk Powder", "PT-101", "Transmitter", "Zero trimmed");
        // With the main scene stopped, the job's upload ends in Upload failed, and the record's
        // UploadedToS3 flag must stay false.
        MainScene.Stop();
        List<string> statuses = SignOnThePhone(host, ContextOptions.ContextOption.Finalize, nameof(TransmitterCalibrationDataObject));
        Assert.Equal(new[] { "In Progress", "Assigned", "Creating PDF", "Uploading", "Upload failed" }, statuses);
        Assert.False(InspecRealm.instance.GetSelectedInstrument().performedPDFCalibrations.Single().UploadedToS3);
    }

    [Fact]
    public void DeleteAllJobsClearsTheQueue()
    {
        using var host = new TestHost(mobile: true);
        host.SignIn();
        // Keeps the last instrument started (FCV-201), whose own job list must also be empty after
        // the delete.
        InstrumentObject instrument = null;
        foreach (string tag in new[] { "PT-101", "FCV-201" })
        {
            instrument = Start(host, "Milk Powder", tag, tag == "PT-101" ? "Transmitter" : "ControlValve", "Queued");
            // On the mobile build no wait follows Finalize, so each signing leaves one job queued.
            host.Run("click Canvas/Toolbar/Finalize");
        }
        Assert.Equal(2, Realm.All<JobPDFObject>().Count());

        host.Run("click Services/Jobs/DeleteAllJobs");
        Assert.Empty(Realm.All<JobPDFObject>());
        Assert.Empty(instrument.pdfJobs);
    }
}

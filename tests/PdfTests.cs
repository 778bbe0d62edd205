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
        var text = new StringBuilder();
        using PdfDocument document = PdfReader.Open(path, PdfDocumentOpenMode.ReadOnly);
        foreach (PdfPage page in document.Pages)
            Collect(ContentReader.ReadContent(page), text);
        return text.ToString();
    }

    static void Collect(CObject o, StringBuilder text)
    {
        if (o is COperator op && op.OpCode.Name == "Tj")
            text.AppendLine(((CString)op.Operands[0]).Value);
        else if (o is CSequence sequence)
            foreach (CObject child in sequence)
                Collect(child, text);
    }

    static Realm Realm => InspecRealm.instance.CurrentRealm;

    static InstrumentObject Instrument(string tag) => Realm.All<InstrumentObject>().First(i => i.tagIdentifier == tag);

    static BaseCalibrationDataObject Base(string notes)
    {
        var b = new BaseCalibrationDataObject
        {
            calibrationConductedBy = Realm.All<UserObject>().First(u => u.firstName == "Ann"),
            date = When, nextCalibrationDue = 12, notes = notes, maxError = 0.5f,
            inputMin = "0", inputMax = "10", inputUnit = "bar", outputMin = "4", outputMax = "20", outputUnit = "mA",
            inspectionData = new CalibrationInspectionDataObject { inspectionPhysicalCondition = true },
            testGearData = new TestGearDataObject(),
        };
        b.testGearData.usedTestGear.Add(new StringRealmObject { value = "BEAMEX MC6" });
        return b;
    }

    static TransmitterCalibrationDataObject Transmitter(int rows)
    {
        var t = new TransmitterCalibrationDataObject { baseObject = Base("Zero trimmed"), failState = "Low" };
        for (int i = 0; i < rows; i++)
            t.values.Add(new GraphRowTransmitterDataObject { inputPercentage = i * 25, inputBar = i * 2.5f, idealMa = 4 + i * 4, foundMa = 4.05f + i * 4, leftMA = 4 + i * 4, foundPass = true, leftPass = true });
        return t;
    }

    static ControlValveCalibrationDataObject Valve()
    {
        var v = new ControlValveCalibrationDataObject { baseObject = Base("Stroked twice"), timing = true, valveStrokeTimingOpen = 4.5f, valveStrokeTimingClose = 5 };
        for (int i = 0; i <= 4; i++)
            v.values.Add(new GraphRowControlValveDataObject { inputPercentage = i * 25, idealPercentage = i * 25, foundPercentage = i * 25 + 0.4f, leftPercentage = i * 25 + 0.1f, foundPass = true, leftPass = true });
        return v;
    }

    static DigitalSwitchCalibrationDataObject Switch()
    {
        var d = new DigitalSwitchCalibrationDataObject { baseObject = Base("Trip checked"), normalState = "Open", failState = "Closed" };
        d.values.Add(new GraphRowDigitalSwitchDataObject { simulatedValue = "2.5 bar", foundLocal = false, leftLocal = true, foundPass = "False", leftPass = "True" });
        return d;
    }

    /// <summary>Opens the instrument, stores the calibration on it and signs it.</summary>
    static void Sign(TestHost host, string plant, string tag, ICalibrationDataObject calibration)
    {
        host.Run("click Canvas/Toolbar/Home");
        host.Open("Harbour Dairy", "Northport", plant, tag);
        InstrumentObject instrument = InspecRealm.instance.GetSelectedInstrument();
        Realm.Write(() =>
        {
            if (calibration is TransmitterCalibrationDataObject t) instrument.performedTransmitterCalibrations.Add(t);
            if (calibration is ControlValveCalibrationDataObject v) instrument.performedControlValveCalibrations.Add(v);
            if (calibration is DigitalSwitchCalibrationDataObject d) instrument.performedDigitalSwitchCalibrations.Add(d);
        });
        Constants.instance.pdfCreator.CreatePDF(calibration, instrument, InspecRealm.instance.GetUser().signatureData);
        host.Run("wait 0.2");
    }

    /// <summary>The certificate in the instrument's client/site/plant/tag/date folder.</summary>
    static string Certificate(string plant, string tag, string name)
    {
        string folder = Path.Combine(Constants.clientLocation, "Harbour Dairy", "Northport", plant, tag, When.Date.ToLocalTime().ToAWSFormat());
        return Path.Combine(folder, name);
    }

    [Fact]
    public void SigningACalibrationOfEachTypeUploadsAndRecordsItsCertificate()
    {
        using var host = new TestHost();
        host.SignIn();
        var signed = new (string plant, string tag, ICalibrationDataObject calibration, string[] shown)[]
        {
            ("Milk Powder", "PT-101", Transmitter(5), new[] { "Output as found", "4.05", "16.05", "Zero trimmed" }),
            ("Milk Powder", "FCV-201", Valve(), new[] { "Position %", "25.4", "Valve Stroke Timing Test", "4.5 s", "Stroked twice" }),
            ("Boiler House", "PS-301", Switch(), new[] { "2.5 bar", "Fail", "Pass", "Trip checked" }),
        };
        foreach (var (plant, tag, calibration, shown) in signed)
            Sign(host, plant, tag, calibration);

        foreach (var (plant, tag, calibration, shown) in signed)
        {
            string pdf = Certificate(plant, tag, tag + " _ 2024-05-14.pdf");
            string text = Text(pdf);
            foreach (string s in shown.Concat(new[] { tag, "Harbour Dairy", "Name: Ann Hill", "Page 1" }))
                Assert.Contains(s, text);
            PDFCalibrationDataObject record = Instrument(tag).performedPDFCalibrations.Single();
            Assert.True(record.UploadedToS3);
            Assert.Equal(calibration.ID, record.boundCalibration);
            Assert.Equal(File.ReadAllBytes(pdf), File.ReadAllBytes(Path.Combine(host.settings.DataFolder, "s3", "calibration-records", record.localAndS3Path)));
        }
    }

    [Fact]
    public void ALongCalibrationRunsOntoASecondPageWithItsHeader()
    {
        using var host = new TestHost();
        host.SignIn();
        Sign(host, "Milk Powder", "PT-101", Transmitter(40));

        string pdf = Certificate("Milk Powder", "PT-101", "PT-101 _ 2024-05-14.pdf");
        using (PdfDocument document = PdfReader.Open(pdf, PdfDocumentOpenMode.ReadOnly))
            Assert.Equal(2, document.PageCount);
        string[] text = Text(pdf).Split('\n');
        int second = Array.IndexOf(text, "Page 2");
        Assert.True(second > 0);
        Assert.Equal(new[] { "Tag: PT-101    Client: Harbour Dairy    Date: 14 May 2024", "Calibration (cont)", "Input", "Ideal output", "Output as found" },
            text.Skip(second + 1).Take(5));
        Assert.Contains("156.05", text.Skip(second));
    }

    [Fact]
    public void TheSwitchesAsLeftStateIsItsOwn()
    {
        using var host = new TestHost();
        host.SignIn();
        DigitalSwitchCalibrationDataObject d = Switch();
        foreach (bool pressureSwitch in new[] { false, true })
        {
            List<List<PDFColumn>> row = PDFInstrumentUtility.ReadCalibration(d, pressureSwitch).insertValues[2];
            Assert.Same(PDFCreator.static_checkboxEmpty, ((PDFColumnImage)row[1][0]).image);
            Assert.Same(PDFCreator.static_checkboxTick, ((PDFColumnImage)row[2][0]).image);
        }
    }

    [Fact]
    public void OnAMobileBuildSigningQueuesAJobThatADesktopClaimsAndUploads()
    {
        using var host = new TestHost(mobile: true);
        host.SignIn();
        host.Open("Harbour Dairy", "Northport", "Milk Powder", "PT-101");
        InstrumentObject instrument = InspecRealm.instance.GetSelectedInstrument();
        TransmitterCalibrationDataObject calibration = Transmitter(5);
        Realm.Write(() => instrument.performedTransmitterCalibrations.Add(calibration));

        // The phone signs: no certificate, a pending job that the phone cannot take.
        Constants.instance.pdfCreator.CreatePDF(calibration, instrument, null);
        JobPDFObject job = Realm.All<JobPDFObject>().Single();
        InspecRealm.instance.AttemptToClaimJob(job);
        Assert.Equal(("Pending", null, "TransmitterCalibrationDataObject"), (job.status, job.assignedTo, job.calibrationType));
        Assert.Same(job, instrument.pdfJobs.Single());
        Assert.False(Directory.Exists(Constants.clientLocation));

        // From here the process is the desktop, which gets the job's insert on the next frame as
        // sync would bring it.
        Scene.Platform = RuntimePlatform.WindowsPlayer;
        var statuses = new List<string>();
        job.PropertyChanged += (s, e) => statuses.Add(e.PropertyName == nameof(job.status) ? job.status : null);
        host.Run("wait 0.3");
        Assert.Equal(new[] { "In Progress", "Assigned", "Creating PDF", "Uploading", "Uploaded" }, statuses.Where(s => s != null));
        Assert.Equal(Util.GetComputerID(), job.assignedTo);
        Assert.Contains("4.05", Text(Certificate("Milk Powder", "PT-101", "PT-101 _ 2024-05-14.pdf")));
        Assert.True(instrument.performedPDFCalibrations.Single().UploadedToS3);
    }

    [Fact]
    public void DeleteAllJobsClearsTheQueue()
    {
        using var host = new TestHost(mobile: true);
        host.SignIn();
        InstrumentObject instrument = Instrument("PT-101");
        foreach (var calibration in new[] { Transmitter(1), Transmitter(1) })
        {
            Realm.Write(() => instrument.performedTransmitterCalibrations.Add(calibration));
            Constants.instance.pdfCreator.CreatePDF(calibration, instrument, null);
        }
        Assert.Equal(2, instrument.pdfJobs.Count);

        host.Run("click Services/Jobs/DeleteAllJobs");
        Assert.Empty(Realm.All<JobPDFObject>());
        Assert.Empty(instrument.pdfJobs);
    }
}

/*
 * Drives the bulk export wizard end to end through TestHost scripts, whose commands are separated
 * by newlines. Wizard signs in and opens the Export tab, Walk steps from client through site and
 * plant to the date and output pages, and Folder points the output at a new directory under the
 * host's data folder. Tests then check the shown widget text and the CSV and PDF files written
 * there. Records are shared through the realm that InspecRealm exposes, so StoredPdf must run
 * after sign-in and before Walk for the wizard to list them. TwoClients adds a second client whose
 * site and plant names match the sample's, to show that choices stay per client.
 */
using System;
using System.IO;
using System.Linq;
using PdfSharp.Pdf;
using Realms;
using Xunit;

public class ExportTests
{
    /// <summary>
    /// Path of the export panel; every widget path in the scripts below starts with it.
    /// </summary>
    const string W = "Canvas/Panels/Files/Export";
    /// <summary>
    /// The date given to stored PDFs; it equals the sample's first switch calibration date, so its
    /// default ToString text is also expected in the CSV row.
    /// </summary>
    static readonly DateTimeOffset March = new DateTimeOffset(2025, 3, 4, 11, 0, 0, TimeSpan.Zero);

    /// <summary>
    /// Read on each use, so it yields whichever realm is current at that moment, such as the one
    /// opened by SignIn.
    /// </summary>
    static Realm Realm => InspecRealm.instance.CurrentRealm;

    static TestHost Wizard()
    {
        var host = new TestHost();
        host.SignIn();
        // The short wait lets the tab build its client list before callers click into it.
        host.Run("click Toolbar/BulkFileManager\nclick Files/tabs/Export\nwait 0.1");
        return host;
    }

    static string Folder(TestHost host)
    {
        string folder = Path.Combine(host.settings.DataFolder, "out");
        Directory.CreateDirectory(folder);
        // The line after the click answers the directory picker with the folder path.
        host.Run($"click {W}/output/selectDestinationDirectory\n{folder}");
        return folder;
    }

    /// <summary>Walks every client, site and plant to the output page for those dates.</summary>
    static string Walk(TestHost host, string dates) =>
        host.Run($"click \"{W}/list/Harbour Dairy\"\nclick {W}/nextButton\nclick {W}/nextButton\nclick {W}/nextButton\nchoose {W}/calendar/date {dates}\nclick {W}/nextButton\nshow {W}");

    /// <summary>A stored PDF of the instrument, its file kept on this computer or only in S3.</summary>
    static void StoredPdf(TestHost host, string tag, bool local)
    {
        // First throws if no instrument has the tag, so the tag must exist in the sample data.
        InstrumentObject instrument = Realm.All<InstrumentObject>().First(i => i.tagIdentifier == tag);
        var pdf = new PDFCalibrationDataObject { baseObject = new BaseCalibrationDataObject { date = March }, localAndS3Path = $"Harbour Dairy/{tag}/certificate.pdf" };
        // A local PDF goes to the record's own localPath; otherwise the file exists only under the
        // s3 folder at bucket and key, so the export has to download it.
        string path = local ? pdf.localPath : Path.Combine(host.settings.DataFolder, "s3", host.settings.S3Bucket, pdf.localAndS3Path);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        var document = new PdfDocument();
        document.AddPage();
        document.Save(path);
        // The record is added only after its file is saved, inside a write transaction as the
        // realm requires.
        Realm.Write(() => instrument.performedPDFCalibrations.Add(pdf));
    }

    [Fact]
    public void TheWizardListsTheChosenDatesCalibrationsAndWritesTheirCSV()
    {
        using var host = Wizard();
        // The date range covers both sample switch calibrations, so two are listed.
        Assert.Contains("subtitle \"Calibrations to create: 2\"", Walk(host, "2025-03-04..2025-09-02"));
        string folder = Folder(host);

        // Deselect all gives 0, select all gives 2, and clicking one card toggles it off, giving
        // 1.
        string list = host.Run($"click {W}/deselectAllButton\nshow {W}/subtitle\nclick {W}/selectAllButton\nshow {W}/subtitle\nclick \"{W}/list/Harbour Dairy- Northport- Boiler House- PS-301- DigitalS: 02 Sep 2025\"\nshow {W}/subtitle");
        // Each subtitle line is cut at ": " and its closing quote dropped, leaving the counts in
        // the order shown.
        Assert.Equal(new[] { "0", "2", "1" }, list.Split('\n').Where(l => l.Contains("create:")).Select(l => l.Split(": ")[1].Trim('"')));

        // Opening the picker and answering with an empty line keeps the folder chosen before.
        Assert.Contains($"destinationDirectory \"{folder}\"", host.Run($"click {W}/output/selectDestinationDirectory\n\nshow {W}/output/destinationDirectory"));
        string report = host.Run($"click {W}/output/pdf\nclick {W}/nextButton\nwait 0.2\nshow {W}/report\nclick {W}/report/openTargetDirectoryButton");
        Assert.Contains("reportProgress \"Creating Reports: <b>1/1</b>\"", report);
        Assert.Contains("Processing: Northport - PS-301 | Date: 04 Mar 2025", report);
        Assert.Contains("Report Creation Concluded", report);
        Assert.Contains($"open: file://{folder}", report);
        // The CSV name joins client, both range ends and the calibration count; the row shows "-"
        // for input and output.
        Assert.Equal(new[] { "Client,Site,Plant,Tag,Type,Date,Input,Output", $"Harbour Dairy,Northport,Boiler House,PS-301,Digital Switch,{March},-,-" },
            File.ReadAllLines(Path.Combine(folder, "Harbour Dairy_2025-03-04_to_2025-09-02_1cal.csv")));
    }

    [Fact]
    public void StoredPDFsAreCopiedOrDownloadedUnderTheChosenNameFormat()
    {
        using var host = Wizard();
        StoredPdf(host, "PS-301", true);
        StoredPdf(host, "FCV-201", false);
        Walk(host, "2025-03-04");
        string folder = Folder(host);
        // After the two pdf clicks the stored-PDF option reads off, and both calibrations remain
        // selected.
        string output = host.Run($"click {W}/output/pdf\nshow {W}/output/useStoredPDFs\nclick {W}/output/pdf\nclick {W}/output/useStoredPDFs\nshow {W}");
        Assert.Contains("useStoredPDFs [ ] (off)", output);
        Assert.Contains("subtitle \"Calibrations to create: 2\"", output);

        // Format slots tag then day-month-year give names like the tag, an underscore, then the
        // date with dashes.
        host.Run($"choose {W}/output/formats/format1 tag\nchoose {W}/output/formats/format2 DDMMYYYY\nclick {W}/nextButton\nwait 1");
        // One PDF is copied from this computer and the other fetched from the s3 folder, each
        // renamed by the formats.
        Assert.Equal(new[] { "FCV-201_04-03-2025.pdf", "Harbour Dairy_2025-03-04_2cal.csv", "PS-301_04-03-2025.pdf" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f));
        // This CSV holds a single line, unlike the header plus row of the first test.
        Assert.Single(File.ReadAllLines(Path.Combine(folder, "Harbour Dairy_2025-03-04_2cal.csv")));
    }

    [Fact]
    public void EachCalibrationGetsANewPDFNamedByTheFormatsBesideTheCSV()
    {
        using var host = Wizard();
        Walk(host, "2025-03-01..2025-09-30");
        string folder = Folder(host);
        host.Run($"choose {W}/output/formats/format1 plant\nchoose {W}/output/formats/format2 tag\nchoose {W}/output/formats/format3 YYYYMMDD\nclick {W}/nextButton\nwait 1");
        string[] files = Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f).ToArray();
        // Plant, tag and year-month-day slots joined by underscores name each new PDF.
        Assert.Equal(new[] { "Boiler House_PS-301_2025-03-04.pdf", "Boiler House_PS-301_2025-09-02.pdf", "Harbour Dairy_2025-03-01_to_2025-09-30_2cal.csv" }, files);
        // Sorting by name puts the earlier calibration first; each PDF's text names that
        // calibration's own conductor.
        Assert.Contains("Name: Ann Hill", PdfTests.Text(Path.Combine(folder, files[0])));
        Assert.Contains("Name: Ben Ngata", PdfTests.Text(Path.Combine(folder, files[1])));
    }

    [Fact]
    public void CancellingARunKeepsThePDFsWrittenAndWritesNoCSV()
    {
        using var host = Wizard();
        Walk(host, "2025-03-01..2025-09-30");
        string folder = Folder(host);
        // The 0.05 wait lets the first of the two reports finish before cancelling.
        string report = host.Run($"click {W}/nextButton\nwait 0.05\nclick {W}/report/forceCancellation\nwait 0.2\nshow {W}/report");
        Assert.Contains("Report Creation Cancelled By User", report);
        Assert.Contains("Creating Reports: <b>1/2</b>", report);
        // The PDF finished before cancelling stays, and no CSV is written for the cancelled run.
        Assert.Single(Directory.GetFiles(folder), f => f.EndsWith(".pdf"));
        Assert.DoesNotContain(Directory.GetFiles(folder), f => f.EndsWith(".csv"));
    }

    [Fact]
    public void NextStaysOffUntilAClientAndADateAreChosen()
    {
        using var host = Wizard();
        // Next is off with nothing chosen, on once a client is clicked, and off again on the date
        // page until a date is picked.
        Assert.Contains("nextButton [button] (off)", host.Run($"show {W}"));
        Assert.DoesNotContain("(off)", host.Run($"click \"{W}/list/Harbour Dairy\"\nshow {W}/nextButton"));
        Assert.Contains("(off)", host.Run($"click {W}/nextButton\nclick {W}/nextButton\nclick {W}/nextButton\nshow {W}/nextButton"));
        Assert.DoesNotContain("(off)", host.Run($"choose {W}/calendar/date 2025-03-04\nshow {W}/nextButton"));
    }

    /// <summary>A second client with a site and a plant of the same names as the sample's.</summary>
    static TestHost TwoClients()
    {
        var host = Wizard();
        // Same site name as the sample's client, and a plant name the sample also uses under that
        // site.
        Realm.Write(() => Realm.Add(new InstrumentObject { clientIdentifier = "Coast Foods", siteIdentifier = "Northport", plantIdentifier = "Milk Powder", tagIdentifier = "PT-501" }));
        // Clicking the tab again rebuilds its list so the new client appears.
        host.Run($"click Files/tabs/Export\nwait 0.1");
        return host;
    }

    [Fact]
    public void GoingBackClearsTheLevelLeft()
    {
        using var host = TwoClients();
        // The sample client is chosen, then dropped by going back, so only the second client's
        // site should be listed.
        string sites = host.Run($"click \"{W}/list/Harbour Dairy\"\nclick {W}/nextButton\nclick {W}/previousButton\nwait 0.1\nclick \"{W}/list/Coast Foods\"\nclick {W}/nextButton\nshow {W}/list");
        Assert.Contains("Coast Foods - Northport [x]", sites);
        Assert.DoesNotContain("Harbour Dairy", sites);
    }

    [Fact]
    public void RestartingStartsOverWithoutTheLastRunsChoices()
    {
        using var host = TwoClients();
        Walk(host, "2025-03-04");
        // After restart, choosing only the second client must not bring back the first run's
        // client.
        string sites = host.Run($"click {W}/restart\nwait 0.1\nclick \"{W}/list/Coast Foods\"\nclick {W}/nextButton\nshow {W}/list");
        Assert.DoesNotContain("Harbour Dairy", sites);
    }

    [Fact]
    public void ASiteLeftOutUnderOneClientIsNotTakenFromAnother()
    {
        using var host = TwoClients();
        // Both clients are chosen, then the second client's site is clicked off; the sample's
        // plant under the same site name must remain.
        string plants = host.Run($"click {W}/selectAllButton\nclick {W}/nextButton\nclick \"{W}/list/Coast Foods - Northport\"\nclick {W}/nextButton\nshow {W}/list");
        Assert.Contains("Harbour Dairy - Northport - Milk Powder [x]", plants);
        Assert.DoesNotContain("Coast Foods", plants);
    }
}

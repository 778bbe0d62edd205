using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AttachmentsTests
{
    const string Photos = "Canvas/Panels/Attach/photographBuildPoint";
    const string Pdfs = "Canvas/Panels/AttachPDF";

    /// <summary>A small PNG in the test's folder, red at its first pixel and white elsewhere.</summary>
    static string Png(TestHost host, string name, int width, int height)
    {
        var texture = new Texture2D(width, height);
        texture.SetPixels(Enumerable.Repeat(Color.white, width * height).ToArray());
        // The single red corner makes the turn visible later: the reopened 4 by 2 gauge photo is
        // expected as 2 by 4, with red at (0, 3).
        texture.SetPixel(0, 0, new Color(1, 0, 0));
        string path = Path.Combine(host.settings.DataFolder, name);
        File.WriteAllBytes(path, texture.EncodeToPNG());
        return path;
    }

    /// <summary>
    /// Formats with the current culture's short date pattern, so it matches the form the PDF list
    /// is expected to show.
    /// </summary>
    static string Day(int y, int m, int d) => new System.DateTime(y, m, d).ToShortDateString();
    /// <summary>The stand-in S3 server's copy of the object under key.</summary>
    internal static string S3(TestHost host, string key) => Path.Combine(host.settings.DataFolder, "s3", host.settings.S3Bucket, key);
    /// <summary>
    /// The local copy sits under Constants.clientLocation, with the path adjusted by
    /// Util.GetPlatformPath.
    /// </summary>
    static string Cache(string key) => Util.GetPlatformPath(Constants.clientLocation + "/" + key);

    /// <summary>Chooses the files (paths joined by ';') in the PDF certificate panel, opened from the add-calibration area.</summary>
    internal static void AttachPdfs(TestHost host, string files) =>
        host.Run($"click Plant/actionMenu/addCalibrationArea/attachPDF\nclick {Pdfs}/attachPDFS\n{files}");

    /// <summary>Opens PT-101's add-calibration area from the home screen.</summary>
    static InstrumentObject Open(TestHost host)
    {
        host.SignIn();
        host.Open("Harbour Dairy", "Northport", "Milk Powder", "PT-101");
        host.Run("click Plant/actionMenu/menu/addCalibration");
        return InspecRealm.instance.GetSelectedInstrument();
    }

    /// <summary>Starts a record of PT-101 with the add-calibration area's button, attaches two photographs (the first turned once) and saves it.</summary>
    static InstrumentObject SaveWithPhotos(TestHost host, string start)
    {
        InstrumentObject instrument = Open(host);
        string a = Png(host, "gauge.png", 4, 2), b = Png(host, "valve.png", 3, 5);
        // The line "{a};{b}" right after attachPhotograph is the dialog's choice. #1 and #2 pick
        // the first and second photograph clone, in the order the files were attached.
        host.Run($"click Plant/actionMenu/addCalibrationArea/{start}\nwait 0.1\nclick Canvas/Toolbar/Attach\nclick Canvas/Panels/Attach/attachPhotograph\n{a};{b}\n"
            + $"click {Photos}/photograph(Clone)#1/rotate\ntype {Photos}/photograph(Clone)#2/comment Valve body\n"
            + "click Canvas/Toolbar/CloseWindow\nclick Canvas/Toolbar/SaveChanges\nwait 0.2");
        return instrument;
    }

    /// <summary>The saved photographs are in S3 and the cache; reopened (by reopen) they are listed and counted.</summary>
    static void AssertSavedAndListed(TestHost host, IList<AttachedFileObject> files, System.Action reopen)
    {
        // One rotate click is expected to store 90 degrees, while the untouched second photo keeps
        // 0.
        Assert.Equal(new[] { 90f, 0f }, files.Select(f => f.rotation));
        Assert.Equal("Valve body", files[1].comment);
        foreach (AttachedFileObject file in files)
        {
            Assert.StartsWith("Harbour Dairy/Northport/Milk Powder/PT-101/photos/", file.urlLink);
            // The S3 copy and the cache copy are both found by the same urlLink key.
            Assert.True(File.Exists(S3(host, file.urlLink)), file.urlLink);
            Assert.True(File.Exists(Cache(file.urlLink)), file.urlLink);
        }
        reopen();
        Assert.Contains("numberOfAttachedItems \"2\"", host.Run("wait 0.1\nshow Canvas/Toolbar/Attach"));
        string list = host.Run("click Canvas/Toolbar/Attach\nshow " + Photos);
        // The listed name only ends in _gauge.png, so something is expected before the original
        // file name, with the stored turn after it.
        Assert.Contains("_gauge.png (90°)", list);
        Assert.Contains("comment [input \"Valve body\"]", list);
    }

    [Fact]
    public void PhotographsOfACalibrationAreSavedUploadedAndListedWhenItIsReopened()
    {
        using var host = new TestHost();
        InstrumentObject instrument = SaveWithPhotos(host, "Calibration");
        var calibration = instrument.performedTransmitterCalibrations.Last();
        // This key is kept so the reopen action can delete its cached copy and the test can check
        // afterwards that it returned.
        string key = calibration.baseObject.attachedFileObjects[0].urlLink;
        // Reopened without its cached copy, the first photograph is downloaded again and shown turned.
        AssertSavedAndListed(host, calibration.baseObject.attachedFileObjects, () =>
        {
            File.Delete(Cache(key));
            CreateCalibrationPanel panel = ContextTarget.GetPanel<CreateCalibrationPanel>();
            // These are the same steps as CalibrationTests.Reopen, minus its wait;
            // AssertSavedAndListed runs wait 0.1 right after calling this action.
            panel.Set(instrument, calibration);
            ContextTarget.ShowPanel(typeof(CreateCalibrationPanel), panel.revisitCalibrationContext);
        });
        Assert.True(File.Exists(Cache(key)));
        var photo = ContextTarget.GetPanel<AttachPanel>().GetComponentsInChildren<UIAttachedPhotograph>()[0];
        var texture = (Texture2D)StandIn.Scene.Get<RawImage>(photo, "preview").texture;
        // Turning the 4 by 2 gauge image by 90 degrees swaps its sides to 2 by 4.
        Assert.Equal((2, 4), (texture.width, texture.height));
        Assert.Equal(new Color(1, 0, 0), texture.GetPixel(0, 3));
    }

    [Fact]
    public void PhotographsOfACheckSheetAreSavedUploadedAndListedWhenItIsReopened()
    {
        using var host = new TestHost();
        InstrumentObject instrument = SaveWithPhotos(host, "loopSheet");
        var sheet = instrument.performedCheckSheetLoop.Single();
        // A check sheet is reopened through CreateCheckSheetWithExistingData rather than the
        // calibration panel.
        AssertSavedAndListed(host, sheet.baseData.attachedFileObjects,
            () => ContextTarget.ShowPanel<CreateCheckSheetPanel>().CreateCheckSheetWithExistingData(instrument, sheet));
    }

    [Fact]
    public void PdfCertificatesAreDatedFromTheirNamesUploadedAndRecordedOnTheInstrument()
    {
        using var host = new TestHost();
        InstrumentObject instrument = Open(host);
        string a = Path.Combine(host.settings.DataFolder, "PT-101 certificate 2024-03-15.pdf");
        // The two names carry dates in different forms, 2024-03-15 and 20.04.2024, and both are
        // expected to be read.
        string b = Path.Combine(host.settings.DataFolder, "PT-101_20.04.2024.pdf");
        File.WriteAllText(a, "%PDF-1.4 a");
        File.WriteAllText(b, "%PDF-1.4 b");

        AttachPdfs(host, $"{a};{b}");
        string screen = host.Run($"show {Pdfs}");
        Assert.Contains(Day(2024, 3, 15), screen);
        Assert.Contains(Day(2024, 4, 20), screen);
        Assert.Contains("datePicker [dates 2024-03-15]", screen);
        screen = host.Run($"click {Pdfs}/buildPoint/PDF(Clone)#2\nchoose {Pdfs}/datePicker 2024-05-02\nshow {Pdfs}");
        Assert.Contains(Day(2024, 5, 2), screen);
        Assert.DoesNotContain(Day(2024, 4, 20), screen);

        host.Run($"click {Pdfs}/uploadPDFS\nwait 0.3");
        var pdfs = instrument.performedPDFCalibrations;
        Assert.Equal(new[] { "2024-03-15", "2024-05-02" }, pdfs.Select(p => p.Date.ToAWSFormat()));
        Assert.All(pdfs, p => Assert.True(p.UploadedToS3));
        Assert.Equal("%PDF-1.4 b", File.ReadAllText(S3(host, pdfs[1].localAndS3Path)));
        // The stored key ends with tag, chosen date and original file name, so the picked date
        // wins over the one in the name.
        Assert.EndsWith("PT-101/2024-05-02/PT-101_20.04.2024.pdf", pdfs[1].localAndS3Path);
        // A successful upload is expected to empty the pending list and return to the plant panel.
        Assert.Empty(ContextTarget.GetPanel<AttachPDFPanel>().createdAttachments);
        Assert.DoesNotContain("PDF(Clone)", host.Run($"show {Pdfs}"));
        Assert.IsType<PlantPanel>(ContextTarget.current);
    }

    [Fact]
    public void ACancelledFileDialogAddsNothing()
    {
        using var host = new TestHost();
        Open(host);
        // An empty choice stands for a cancelled dialog; no entry and no upload button should
        // appear.
        AttachPdfs(host, "");
        string screen = host.Run($"show {Pdfs}");
        Assert.DoesNotContain("PDF(Clone)", screen);
        Assert.DoesNotContain("uploadPDFS", screen);
        // The script ends with an empty line after attachPhotograph, giving the photograph dialog
        // an empty choice too.
        host.Run("click Canvas/Toolbar/CloseWindow\nclick Plant/actionMenu/addCalibrationArea/Calibration\nclick Canvas/Toolbar/Attach\nclick Canvas/Panels/Attach/attachPhotograph\n");
        Assert.Empty(ContextTarget.GetPanel<AttachPanel>().photoDatas);
    }

    [Fact]
    public void AFailedUploadRecordsNoCertificate()
    {
        using var host = new TestHost();
        InstrumentObject instrument = Open(host);
        string a = Path.Combine(host.settings.DataFolder, "cert.pdf");
        File.WriteAllText(a, "%PDF-1.4");
        AttachPdfs(host, a);
        // Called before the upload, which this test then expects to fail.
        MainScene.Stop();
        string screen = host.Run($"click {Pdfs}/uploadPDFS\nwait 0.3\nshow {Pdfs}");
        Assert.Empty(instrument.performedPDFCalibrations);
        // The failed file stays listed, named on the upload button, to be sent again.
        Assert.Contains($"uploadPDFS [button] \"FAILURE: {a}\"", screen);
        Assert.Contains("pdfDocumentName \"cert.pdf\"", screen);
    }

    [Fact]
    public void TheCertificateDateIsTheLastValidDateOfThePath()
    {
        // The folder holds 2021-01-01 and the name holds 13.02.2024; the later one in the path is
        // the one expected.
        Assert.Equal("2024-02-13", ParserPDF.FindDateTimeInText("C:/2021-01-01/PT-101 13.02.2024.pdf", true).ToAWSFormat());
        // With false, 02-13-2024 is expected to be read month first, giving 2024-02-13.
        Assert.Equal("2024-02-13", ParserPDF.FindDateTimeInText("PT-101 02-13-2024.pdf", false).ToAWSFormat());
        // 2024-13-02 has no month 13 in year-month-day order, so the earlier 2023-12-01 is
        // expected.
        Assert.Equal("2023-12-01", ParserPDF.FindDateTimeInText("PT-101 2023-12-01 2024-13-02.pdf", true).ToAWSFormat());
        // A path without any date falls back to today.
        Assert.Equal(System.DateTime.Today, ParserPDF.FindDateTimeInText("PT-101.pdf", true));
    }
}

/*
 * Drives the projects page of the bulk file manager. The tests create a project from pasted tags,
 * edit its CSV columns and sticker settings, run it, and delete it. A run writes an instrument CSV
 * and spools one sticker PDF per instrument. NewProject gives each test a signed-in host with the
 * edit view open. Results are checked through the show command's text dump of the UI, through the
 * realm, and through the files written; Sticker reads a sticker PDF's first page with PDFsharp.
 */
using System;
using System.IO;
using System.Linq;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Content;
using PdfSharp.Pdf.Content.Objects;
using PdfSharp.Pdf.IO;
using Realms;
using TMPro;
using UnityEngine;
using Xunit;

public class ProjectsTests
{
    /// <summary>
    /// Paths of the project edit view and the project run view.
    /// </summary>
    const string Edit = "Canvas/Panels/Files/Projects/edit", Run = "Canvas/Panels/Files/Projects/run";

    /// <summary>Signs in and opens a new project with that name and those tags.</summary>
    static TestHost NewProject(string name, string tags)
    {
        var host = new TestHost();
        host.SignIn();
        host.Run($"click Toolbar/BulkFileManager\nclick Files/tabs/Projects\nclick Files/Projects/home/newProject\ntype {Edit}/projectName {name}\nwait 0.1");
        // The tag field's text is set directly on its TMP_InputField, with the commas and line
        // breaks kept intact, and the wait lets the view take the tags in.
        StandIn.Scene.Get<TMP_InputField>(UnityEngine.Object.FindObjectOfType<BuildProjectEdit>(), "tagInsert").text = tags;
        host.Run("wait 0.3");
        return host;
    }

    static Realm Realm => InspecRealm.instance.CurrentRealm;

    /// <summary>The sticker's page width (mm), its texts and how many rectangles it draws.</summary>
    static (double width, string[] texts, int rects) Sticker(string path)
    {
        // Only page one is read. The width is in millimetres and the texts are the Tj strings in
        // drawing order. The tests use the count of re operators to tell whether a QR code was
        // drawn.
        PdfPage page = PdfReader.Open(path, PdfDocumentOpenMode.Import).Pages[0];
        COperator[] ops = ContentReader.ReadContent(page).OfType<COperator>().ToArray();
        return (page.Width.Millimeter, ops.Where(o => o.Name == "Tj").Select(o => ((CString)o.Operands[0]).Value).ToArray(), ops.Count(o => o.Name == "re"));
    }

    [Fact]
    public void CreatingAProjectTakesPastedTagsReturnsTheRejectedOnesAndSaves()
    {
        // Of these six entries, PT-101 and PS-301 are accepted. TT-102, NOPE-9 and the second
        // PT-101 are rejected, and the blank line yields nothing.
        using var host = NewProject("", "PT-101, TT-102\nNOPE-9,PS-301\n\nPT-101");
        string edit = host.Run($"show {Edit}");
        // Splitting on the marker gives one more piece than there are matches, hence the minus
        // one.
        Assert.Equal(3, edit.Split("Project [button] (off)").Length - 1);

        edit = host.Run($"type {Edit}/projectName Dairy round\nshow {Edit}");
        // Each rejected tag comes back in the field on its own red line with its reason: inactive,
        // no match or duplicate.
        Assert.Contains("[input \"<color=red>TT-102 (inactive instrument)</color>\\n<color=red>NOPE-9 (no match)</color>\\n<color=red>PT-101 (duplicate)</color>\"]", edit);
        // The two accepted tags sit on different plants of one site.
        Assert.Contains("summaryOutline \"2 instruments over 2 plants at 1 location.\"", edit);

        host.Run($"click {Edit}/saveProject");
        ProjectObject project = Realm.All<ProjectObject>().Single();
        Assert.Equal("Dairy round", project.projectName);
        // includedInstruments holds IDs, which are mapped back to tags with Find, and they come
        // back in input order.
        Assert.Equal(new[] { "PT-101", "PS-301" }, project.includedInstruments.Select(id => Realm.Find<InstrumentObject>(id).tagIdentifier));
        // A new project gets one CSV and one Printer definition.
        Assert.Equal(new[] { "CSV", "Printer" }, project.definitionObjects.Select(d => d.definitionType));
        Assert.Contains("label \"Dairy round (2 tags)\"", host.Run("show Files/Projects/home"));
    }

    [Fact]
    public void AProjectsColumnsAndStickerSettingsComeBackForEditingAndSaveOverIt()
    {
        using var host = NewProject("Dairy round", "PT-101,FCV-201");
        host.Run($"click {Edit}/CSV/columns/Tag\nclick {Edit}/CSV/columns/Serial\ndrag {Edit}/CSV/columns/Serial 0,0 0,200 0,360\n" +
            $"click {Edit}/tabs/Printer\nclick {Edit}/Printer/labelSize/75\nclick \"{Edit}/Printer/stickerMakeup/E&I LOGO\"\n" +
            $"click \"{Edit}/Printer/dateType/FIXED DATE\"\ntype {Edit}/Printer/date 01/02/2025\nclick {Edit}/saveProject");

        host.Run($"click \"Files/Projects/home/projectList/Dairy round\"\nclick {Run}/editButton\nwait 0.1");
        string edit = host.Run($"show {Edit}");
        Assert.Contains("PT-101 [button]", edit);
        Assert.Contains("FCV-201 [button]", edit);
        // After the clicks and the drag, the reopened view must list Serial before Tag, so the
        // saved column order is the one the drag left.
        Assert.Contains("columns\n      Serial [x]\n      Tag [x]\n      Description [ ]", edit);
        edit = host.Run($"click {Edit}/tabs/Printer\nshow {Edit}/Printer");
        // The reopened Printer tab must show size 75, QR code and tag-and-date still on, the logo
        // that was turned on, and the fixed date.
        Assert.Contains("50 [ ]\n    75 [x]\n    100 [ ]\n  stickerMakeup\n    QR CODE [x]\n    E&I LOGO [x]\n    IANZ LOGO [ ]\n" +
            "    TAG IDENTIFIER & DATE [x]\n  dateType\n    CURRENT DATE [ ]\n    FIXED DATE [x]\n  date [input \"01/02/2025\"]", edit);

        // Clicking FCV-201 in the tag list takes it out. Single then shows the save updated the
        // same project rather than adding one, and it still has both definitions.
        host.Run($"click {Edit}/tags/FCV-201\ntype {Edit}/projectName Dryer round\nclick {Edit}/saveProject");
        ProjectObject project = Realm.All<ProjectObject>().Single();
        Assert.Equal("Dryer round", project.projectName);
        Assert.Single(project.includedInstruments);
        Assert.Equal(2, project.definitionObjects.Count);
    }

    [Fact]
    public void RunningAProjectPrintsAStickerPerInstrumentAndWritesTheInstrumentCSV()
    {
        using var host = NewProject("Dairy round", "PT-101,PS-301");
        string folder = Path.Combine(host.settings.DataFolder, "out");
        Directory.CreateDirectory(folder);

        // The line after setDirectory is the answer to the folder prompt.
        host.Run($"click {Edit}/CSV/columns/Tag\nclick {Edit}/CSV/columns/Plant\nclick \"{Edit}/CSV/columns/Last calibration\"\n" +
            $"click {Edit}/saveRunProject\nclick {Run}/setDirectory\n{folder}\nclick {Run}/executeJob");

        Assert.Contains("output \"Executed.\"", host.Run($"show {Run}"));
        // Columns come out in the order they were clicked. PT-101 has no last calibration, so its
        // field is empty, while PS-301's is that DateTimeOffset's default ToString.
        Assert.Equal(new[] { "Tag,Plant,Last calibration", "PT-101,Milk Powder,", "PS-301,Boiler House," + new DateTimeOffset(2025, 9, 2, 11, 0, 0, TimeSpan.Zero) },
            File.ReadAllLines(Path.Combine(folder, "Dairy round_Instruments.csv")));
        Assert.Equal(new[] { "PS-301.pdf", "PT-101.pdf" }, Directory.GetFiles(host.settings.SpoolFolder).Select(Path.GetFileName).OrderBy(f => f));
        var sticker = Sticker(Path.Combine(host.settings.SpoolFolder, "PT-101.pdf"));
        // The default label is 50 mm wide; the precision of 1 compares the widths rounded to one
        // decimal place.
        Assert.Equal(50, sticker.width, 1);
        // With the current-date setting, the sticker prints DateTime.Now as a short date.
        Assert.Equal(new[] { "PT-101", DateTime.Now.ToShortDateString() }, sticker.texts);
        Assert.True(sticker.rects > 100);

        // QR code is turned off and the fixed-date option is chosen before running again.
        host.Run($"click {Run}/editButton\nwait 0.1\nclick {Edit}/tabs/Printer\nclick \"{Edit}/Printer/stickerMakeup/QR CODE\"\nclick \"{Edit}/Printer/dateType/FIXED DATE\"\n" +
            $"type {Edit}/Printer/date 01/02/2025\nclick {Edit}/saveRunProject\nclick {Run}/executeJob");
        // Spooling PT-101 a second time writes PT-101-2.pdf and keeps the first file.
        sticker = Sticker(Path.Combine(host.settings.SpoolFolder, "PT-101-2.pdf"));
        Assert.Equal(new[] { "PT-101", "01/02/2025" }, sticker.texts);
        // With no QR code, the sticker draws no rectangles.
        Assert.Equal(0, sticker.rects);
    }

    [Fact]
    public void AValueWithACommaIsQuotedAndAFailedWriteIsReported()
    {
        using var host = NewProject("Dairy round", "PT-101");
        string folder = Path.Combine(host.settings.DataFolder, "out");
        Directory.CreateDirectory(folder);
        Realm.Write(() => Realm.All<InstrumentObject>().Single(i => i.tagIdentifier == "PT-101").tagDescription = "Dryer inlet, pressure");

        host.Run($"click {Edit}/CSV/columns/Tag\nclick {Edit}/CSV/columns/Description\nclick {Edit}/CSV/columns/Plant\n" +
            $"click {Edit}/saveRunProject\nclick {Run}/setDirectory\n{folder}\nclick {Run}/executeJob");
        // A field that contains a comma is wrapped in double quotes, so the row still splits into
        // three columns.
        Assert.Equal(new[] { "Tag,Description,Plant", "PT-101,\"Dryer inlet, pressure\",Milk Powder" },
            File.ReadAllLines(Path.Combine(folder, "Dairy round_Instruments.csv")));

        // With the output folder gone, the next run cannot write. The failure is reported in the
        // run view's output line, and the test expects no exception.
        Directory.Delete(folder, true);
        Assert.Contains("output \"Failed to write CSV file: ", host.Run($"click {Run}/executeJob\nshow {Run}"));
    }

    [Fact]
    public void ARejectedTagCorrectedInTheFieldIsTakenIn()
    {
        using var host = NewProject("Boiler", "PS-301,NOPE-9");
        Assert.Contains("tagInsert [input \"<color=red>NOPE-9 (no match)</color>\"]", host.Run($"show {Edit}"));

        // The field's text is parsed again with its markup around the tag: PT-101 is taken in, the
        // field empties, and the summary rises to two instruments.
        string edit = host.Run($"type {Edit}/tagInsert <color=red>PT-101 (no match)</color>\nwait 0.3\nshow {Edit}");
        Assert.Contains("tagInsert [input \"\"]", edit);
        Assert.Contains("summaryOutline \"2 instruments over 2 plants at 1 location.\"", edit);
    }

    [Fact]
    public void SaveAndRunOpensTheRunViewWhoseOutputFolderIsChosenKeptOnCancelAndOpened()
    {
        using var host = NewProject("Boiler", "PS-301");
        string folder = host.settings.DataFolder;
        // setDirectory is answered once with the folder and once with an empty line, and the view
        // must keep the folder. showDirectory then opens it as a file URL.
        string run = host.Run($"click {Edit}/saveRunProject\nclick {Run}/setDirectory\n{folder}\nclick {Run}/setDirectory\n\nshow {Run}\nclick {Run}/showDirectory");
        Assert.Contains($"projectName \"Boiler\"\n  summaryValue \"1 Tags\"\n  destinationDirectory \"{folder}\"\n  output \"Awaiting start.\"", run);
        Assert.Equal("Boiler", Realm.All<ProjectObject>().Single().projectName);
        Assert.Contains($"open: file://{folder}", run);
        // The chosen folder is also kept in PlayerPrefs.
        Assert.Equal(folder, PlayerPrefs.GetString("FileOutputProjectPath"));
    }

    [Fact]
    public void DeletingAProjectAsksFirstAndKeepsItsInstruments()
    {
        using var host = NewProject("Boiler", "PS-301");
        // The first delete only asks, so the project is still there afterwards.
        host.Run($"click {Edit}/saveProject\nclick Files/Projects/home/projectList/Boiler\nclick {Run}/editButton\nwait 0.1\nclick {Edit}/deleteProject");
        Assert.Single(Realm.All<ProjectObject>());

        // Yes in the modal confirms the delete, and the project leaves the realm and the home
        // list.
        string home = host.Run("click Modal/Yes\nshow Files/Projects");
        Assert.Empty(Realm.All<ProjectObject>());
        Assert.DoesNotContain("Boiler", home);
        // The instrument count stays at four, so deleting a project removes none of its
        // instruments.
        Assert.Equal(4, Realm.All<InstrumentObject>().Count());
    }
}

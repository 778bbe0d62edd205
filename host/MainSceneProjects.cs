// The Files screen's tab of projects: the saved projects, the editor (instruments by tag, CSV
// columns, sticker settings) and the run view (stickers to the printer, the instrument CSV).
using System.Collections.Generic;
using System.Linq;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Kind = UICSVCelloutput.ExportTypes;

public static partial class MainScene
{
    /// <summary>
    /// Adds the printing utility to the Files panel and builds the Projects subpanel with three
    /// parts: a home list of saved projects, the editor and the run view. The editor and the run
    /// view share one UICSVDragController. The editor, the run view and the subpanel itself are
    /// left inactive.
    /// </summary>
    static partial void Projects(CreateFilesPanel files)
    {
        Scene.Add<PrintingUtility>("Printing", files.transform);
        // Twelve column choices for the instrument CSV. All but the last read the instrument
        // object; Last calibration reads Date from the calibration object.
        var instrumentFields = new List<FileCreationCSVDataValue>
        {
            FilesColumn("tagIdentifier", "Tag"), FilesColumn("tagDescription", "Description"),
            FilesColumn("clientIdentifier", "Client"), FilesColumn("siteIdentifier", "Site"),
            FilesColumn("plantIdentifier", "Plant"), FilesColumn("location", "Location"),
            FilesColumn("equipmentCode", "Equipment"), FilesColumn("manufacturer", "Manufacturer"),
            FilesColumn("model", "Model"), FilesColumn("serialNumber", "Serial"),
            FilesColumn("inputSignal", "Range"), FilesColumn("Date", "Last calibration", Kind.calibrationObject),
        };
        Scene.Add<BuildProjectSubpanel>("Projects", files.transform, p =>
        {
            FilesTab(files, "Projects", p);
            var home = Child<Transform>("home", p.transform).gameObject;
            Scene.Set(p, "home", home);
            Scene.Set(p, "projectList", Child<Transform>("projectList", home.transform));
            Scene.Set(p, "newProject", Child<Transform>("newProject", home.transform).gameObject.AddComponent<Button>());
            // Each project button gets a label child that starts empty.
            Scene.Set(p, "projectButton", Scene.Prefab<Button>("project", b => Text("label", b.transform, "")));

            // Declared outside the callbacks so that the run view receives the same controller the
            // CSV editor builds. It is assigned inside the editor's callback, so the editor must
            // be built before the run view, or the run view gets null.
            UICSVDragController columns = null;
            p.edit = Scene.Add<BuildProjectEdit>("edit", p.transform, e =>
            {
                e.projectHome = p;
                var tagInsert = Scene.Add<TMP_InputField>("tagInsert", e.transform);
                Scene.Set(e, "tagInsert", tagInsert);
                Scene.Set(e, "tagInsertRect", tagInsert.transform);
                Scene.Set(e, "buildPoint", Child<Transform>("tags", e.transform));
                Scene.Set(e, "tagItem", Scene.Prefab<ProjectTagItem>("tag", t => Scene.Set(t, "button", t.gameObject.AddComponent<Button>())));
                var processing = Scene.Add<CanvasGroup>("processing", e.transform);
                Scene.Set(e, "processingInputTextCanvas", processing);
                Scene.Set(e, "processingText", Text("processingText", processing.transform, ""));

                var csv = Scene.Add<BuildProjectDefineCSV>("CSV", e.transform, d => Scene.Set(d, "controller", columns = Scene.Add<UICSVDragController>("columns", d.transform, c =>
                {
                    // The column list from above, stored whole under the instrumentObject key,
                    // including the calibration-sourced date.
                    c.csvCells[Kind.instrumentObject] = instrumentFields;
                    Scene.Set(c, "buildPoint", c.transform);
                    Scene.Set(c, "cell", Scene.Prefab<UICSVDragCell>("cell"));
                })));
                var printer = Scene.Add<BuildProjectDefinePrinter>("Printer", e.transform, d =>
                {
                    // Label size is a single choice among 50, 75 and 100, starting at 50.
                    Scene.Set(d, "labelSize", FilesRadios(d.transform, "labelSize", "LabelSize", false, new[] { "50", "75", "100" }, "50"));
                    // Sticker makeup uses check boxes, so several can be on; QR CODE and TAG
                    // IDENTIFIER & DATE start ticked.
                    Scene.Set(d, "stickerMakeup", FilesRadios(d.transform, "stickerMakeup", "StickerMakeup", true,
                        new[] { "QR CODE", "E&I LOGO", "IANZ LOGO", "TAG IDENTIFIER & DATE" }, "QR CODE", "TAG IDENTIFIER & DATE"));
                    Scene.Set(d, "dateType", FilesRadios(d.transform, "dateType", "DateElement", false, new[] { "CURRENT DATE", "FIXED DATE" }, "CURRENT DATE"));
                    var date = Scene.Add<TMP_InputField>("date", d.transform);
                    // The date box starts non-interactable, while CURRENT DATE is the selected
                    // date type.
                    date.interactable = false;
                    Scene.Set(d, "date", date);
                });
                Scene.Set(e, "defineCSV", csv);
                Scene.Set(e, "definePrinter", printer);
                // Each tab button is named after its view's object, CSV or Printer, and passes
                // that name to OnTargetSelected. foreach gives each lambda its own view, so the
                // two buttons don't share the last one.
                var views = new List<CanvasGroup> { csv.gameObject.AddComponent<CanvasGroup>(), printer.gameObject.AddComponent<CanvasGroup>() };
                Scene.Set(e, "target", Scene.Add<SubViewInsetTarget>("tabs", e.transform, t =>
                {
                    Scene.Set(t, "targets", views);
                    foreach (CanvasGroup view in views)
                        Button(view.name, t.transform, () => t.OnTargetSelected(view.name));
                }));
                e.gameObject.SetActive(false);
            });
            p.action = Scene.Add<BuildProjectAction>("run", p.transform, a =>
            {
                a.projectHome = p;
                Scene.Set(a, "csv", columns);
                a.gameObject.SetActive(false);
            });
            p.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// A tab button of the Files screen: it shows that page, hides the others and opens it.
    /// </summary>
    static void FilesTab(CreateFilesPanel files, string name, SubPanel page)
    {
        // The first tab creates the tabs row; later tabs find it by name, so all tabs land in one
        // row.
        Transform tabs = files.transform.Find("tabs") ?? Child<Transform>("tabs", files.transform);
        Button(name, tabs, () =>
        {
            // The true argument includes inactive subpanels, so pages hidden earlier are still
            // reached. Each one is shown only if it is the chosen page.
            foreach (SubPanel other in files.GetComponentsInChildren<SubPanel>(true))
                other.Show(other == page);
            // OnOpen runs after the visibility pass, so the page is already shown when it opens.
            page.OnOpen();
        });
    }

    /// <summary>
    /// With no source given, the column reads the instrument object.
    /// </summary>
    static FileCreationCSVDataValue FilesColumn(string field, string title, Kind source = Kind.instrumentObject) =>
        new FileCreationCSVDataValue { fieldValue = field, humanReadable = title, source = source };


    /// <summary>
    /// A family of radios (or check boxes) named by their values, with the given ones on.
    /// </summary>
    static PrintStickerRadioFamily FilesRadios(Transform parent, string name, string familyID, bool checkBox, string[] values, params string[] on)
    {
        return Scene.Add<PrintStickerRadioFamily>(name, parent, f =>
        {
            f.familyID = familyID;
            foreach (string value in values)
            {
                var radio = Scene.Add<PrintStickerRadio>(value, f.transform, r =>
                {
                    r.familyID = familyID;
                    r.Value = value;
                    r.checkBox = checkBox;
                });
                // Set without notify, so building the family fires no change listeners. A value
                // starts on when it appears in on by exact string match.
                radio.GetComponent<Toggle>().SetIsOnWithoutNotify(on.Contains(value));
            }
        });
    }
}

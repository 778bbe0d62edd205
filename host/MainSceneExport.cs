// The Files screen's export wizard: clients, sites, plants, dates, then the calibrations of those
// dates written as PDFs and one CSV into the chosen folder, with a progress overlay.
using System.Collections.Generic;
using Bitsplash.DatePicker;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Kind = UICSVCelloutput.ExportTypes;
using Page = CreateFilesSubpanel.FilesPages;
using PageType = CreateFilesSubpanel.PageType;

public static partial class MainScene
{
    /// <summary>
    /// The export wizard sits under the Files panel, is fully wired here, and is deactivated at the
    /// end of its setup.
    /// </summary>
    static partial void Export(CreateFilesPanel files)
    {
        Scene.Add<CreateFilesSubpanel>("Export", files.transform, w =>
        {
            FilesTab(files, "Export", w);
            // The wizard starts with an empty DataSets.
            w.data = new CreateFilesSubpanel.DataSets();
            // Title and subtitle start blank.
            Scene.Set(w, "title", Text("title", w.transform, ""));
            Scene.Set(w, "subtitle", Text("subtitle", w.transform, ""));
            // The radio family is both the list and the buildPoint, so entries made from the
            // "entry" prefab go into it.
            w.radioFamily = Scene.Add<FileRadioFamily>("list", w.transform);
            Scene.Set(w, "buildPoint", w.radioFamily.transform);
            Scene.Set(w, "radioButton", Scene.Prefab<FilesRadioButton>("entry"));

            var calendar = Scene.Add<CreateFilesPanelCalenderSelect>("calendar", w.transform, c =>
            {
                // Multiple selection lets the DATES page pick several separate days.
                c.date = Scene.Add<DatePickerSettings>("date", c.transform);
                c.date.Content.SelectionMode = SelectionType.Multiple;
                Scene.Set(c, "createFilesPanel", w);
            });
            Scene.Set(w, "calenderSelect", calendar);

            var output = Child<Transform>("output", w.transform);
            // PDF and CSV output start selected and the stored-PDF option starts off. The
            // stored-PDF option gets its own canvas group.
            Scene.Set(w, "pdfButton", FilesOption("pdf", output, true));
            Scene.Set(w, "csvButton", FilesOption("csv", output, true));
            FilesRadioButton stored = FilesOption("useStoredPDFs", output, false);
            Scene.Set(w, "useStoredPDFs", stored);
            Scene.Set(w, "useStoredPDFsCanvasGroup", stored.gameObject.AddComponent<CanvasGroup>());
            var formats = Child<Transform>("formats", output);
            // The three format dropdowns are listed in the order they are created, from format1 to
            // format3.
            Scene.Set(w, "outputFormatSelectors", new List<TMP_Dropdown>
            {
                Scene.Add<TMP_Dropdown>("format1", formats), Scene.Add<TMP_Dropdown>("format2", formats), Scene.Add<TMP_Dropdown>("format3", formats),
            });
            Scene.Set(w, "destinationDirectory", Text("destinationDirectory", output, ""));
            Scene.Set(w, "selectDestinationDirectory", Child<Transform>("selectDestinationDirectory", output).gameObject.AddComponent<Button>());
            Scene.Set(w, "openDirectory2", Child<Transform>("openDirectory", output).gameObject.AddComponent<Button>());

            // One Next button is shared by the wizard and the calendar.
            var next = Child<Transform>("nextButton", w.transform).gameObject.AddComponent<Button>();
            Scene.Set(w, "nextButton", next);
            Scene.Set(w, "nextButtonText", Text("label", next.transform, ""));
            Scene.Set(calendar, "nextButton", next);
            // The same PDF creator that Services made and CheckSheets registered the templates
            // with.
            Scene.Set(w, "pdfCreator", pdfCreator);
            // Eight CSV columns in output order. The last four pass Kind.calibrationObject and the
            // first four use FilesColumn's default kind.
            Scene.Set(w, "csvSetup", Scene.Add<UICSVCelloutput>("csvSetup", w.transform, c => c.columns = new List<FileCreationCSVDataValue>
            {
                FilesColumn("clientIdentifier", "Client"), FilesColumn("siteIdentifier", "Site"), FilesColumn("plantIdentifier", "Plant"),
                FilesColumn("tagIdentifier", "Tag"), FilesColumn("GetHumanReadableCalibrationType", "Type", Kind.calibrationObject),
                FilesColumn("Date", "Date", Kind.calibrationObject), FilesColumn("inputSignal", "Input", Kind.calibrationObject),
                FilesColumn("outputSignal", "Output", Kind.calibrationObject),
            }));
            // The report's own canvas group is also the only group listed as kept interactable
            // while it runs.
            Scene.Set(w, "reportCreationOutput", Scene.Add<CreateFilesSubpanelOutput>("report", w.transform, r =>
            {
                var group = r.gameObject.AddComponent<CanvasGroup>();
                Scene.Set(r, "canvasGroup", group);
                Scene.Set(r, "canvasGroupsToBeInteractableDuring", new List<CanvasGroup> { group });
                Scene.Set(r, "filesSubpanel", w);
            }));

            // The pages run in this order: CLIENTS, SITES and PLANTS use the list, DATES uses the
            // calendar, and OUTPUT uses the output selection.
            Scene.Set(w, "pages", new List<CreateFilesSubpanel.CreateFilesPages>
            {
                FilesPage("CLIENTS", Page.Client, PageType.scrollView), FilesPage("SITES", Page.Site, PageType.scrollView),
                FilesPage("PLANTS", Page.Plant, PageType.scrollView), FilesPage("DATES", Page.DateRange, PageType.calenderSelect),
                FilesPage("OUTPUT", Page.Output, PageType.outputSelect),
            });
            // For example, the SITES page shows only the list, while the OUTPUT page shows the
            // list together with the output group. The calendar appears only on DATES.
            w.pagesByPageType = new Dictionary<PageType, List<GameObject>>
            {
                [PageType.scrollView] = new List<GameObject> { w.radioFamily.gameObject },
                [PageType.calenderSelect] = new List<GameObject> { calendar.gameObject },
                [PageType.outputSelect] = new List<GameObject> { w.radioFamily.gameObject, output.gameObject },
            };
            w.gameObject.SetActive(false);
        });
    }

    static CreateFilesSubpanel.CreateFilesPages FilesPage(string title, Page page, PageType type) =>
        new CreateFilesSubpanel.CreateFilesPages { Title = title, page = page, pageType = type };

    static FilesRadioButton FilesOption(string name, Transform parent, bool on)
    {
        // The label shows the option's own name, such as "pdf" or "useStoredPDFs".
        var option = Scene.Add<FilesRadioButton>(name, parent, b => b.content = Text("label", b.transform, name));
        // The starting state is applied after the button and its label exist.
        option.Select(on);
        return option;
    }
}

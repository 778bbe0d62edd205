/*
 * Runs a step-by-step wizard: the user picks clients, then sites, then plants, then days, then
 * single calibrations, and the chosen calibrations are written as PDFs, one CSV, or both into a
 * folder stored in PlayerPrefs. currentIndex selects an entry in pages. GotoPage(bool) saves the
 * current page's radio choices into the nested data dictionary before moving forward, or trims
 * that dictionary when moving back. GotoPage(int) then rebuilds the buttons under buildPoint from
 * the dictionary. Counts and Next-button state are read one frame later by coroutines, and
 * generation runs as a coroutine that reports to CreateFilesSubpanelOutput and can be stopped
 * through CancelReport.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Bitsplash.DatePicker;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using SFB;
using System.IO;


public class CreateFilesSubpanel : SubPanel
{
    
    /// <summary>
    /// Holds the selection as client -&gt; site -&gt; plant -&gt; instrument list, filled one level
    /// per forward step. Plant lists are created empty, and later steps read only the keys.
    /// </summary>
    [Serializable]
    public class DataSets
    {
        public Dictionary<string, Dictionary<string, Dictionary<string, List<InstrumentObject>>>>
            plantsBySitesByClients =
                new Dictionary<string, Dictionary<string, Dictionary<string, List<InstrumentObject>>>>();
    }
    private string pathKey = "FileOutputPath";
    /// <summary>
    /// Survives between sessions under pathKey and falls back to the user's profile folder when
    /// nothing is stored. Setting it writes to PlayerPrefs at once.
    /// </summary>
    private string outputPath
    {
        get
        {
            return PlayerPrefs.GetString(pathKey, System.Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
        }
        set
        {
            PlayerPrefs.SetString(pathKey, value);
        }
    }
    
    public DataSets data;
    public FileRadioFamily radioFamily;

    [SerializeField] private Transform buildPoint;
    [SerializeField] private FilesRadioButton radioButton;
    [SerializeField] private FilesRadioButton useStoredPDFs;
    [SerializeField] private CanvasGroup useStoredPDFsCanvasGroup;

    [SerializeField] private TMP_Text title;
    [SerializeField] private TMP_Text subtitle;
    [SerializeField] private Button previousButton;
    [SerializeField] private Button nextButton;
    
    [SerializeField] private Button selectDestinationDirectory;

    [SerializeField] private Button deselectAllButton;
    [SerializeField] private Button selectAllButton;

    [SerializeField] private CreateFilesPanelCalenderSelect calenderSelect;
    [SerializeField] private Button restart;

    [SerializeField] private TMP_Text nextButtonText;
    [SerializeField] private TMP_Text destinationDirectory;


    [SerializeField] private FilesRadioButton pdfButton;
    [SerializeField] private FilesRadioButton csvButton;

    [SerializeField] private PDFCreator pdfCreator;
    [SerializeField] private UICSVCelloutput csvSetup;
    
    [SerializeField] private List<TMP_Dropdown> outputFormatSelectors;
    [SerializeField] private CreateFilesSubpanelOutput reportCreationOutput;
    [SerializeField] private Button openDirectory2;
    

    /// <summary>
    /// Chooses what a page shows. GotoPage(int) branches on this value, not on the page's position
    /// in pages.
    /// </summary>
    public enum FilesPages
    {
        Client,
        Site,
        Plant,
        DateRange,
        Output
    }

    /// <summary>
    /// Index into pages. The switch cases in GotoPage(bool) use the numbers 0 to 3, so they expect
    /// pages in the order Client, Site, Plant, DateRange, Output.
    /// </summary>
    int currentIndex = 0;
    
    public List<DateTime> selectedDates = new List<DateTime>();

    [Serializable]
    public class CreateFilesPages
    {
        public string Title;
        public FilesPages page;
        public PageType pageType;
    }

    /// <summary>
    /// Each value keys a group of GameObjects in pagesByPageType, and only the group for the
    /// current page is left active.
    /// </summary>
    public enum PageType
    {
        scrollView
        , calenderSelect
        , outputSelect
    }

    /// <summary>
    /// Needs an entry for every PageType used in pages, or the lookup in GotoPage(int) throws
    /// KeyNotFoundException.
    /// </summary>
    public Dictionary<PageType, List<GameObject>> pagesByPageType;
    [SerializeField] List<CreateFilesPages> pages;

    /// <summary>
    /// Filled only when the Client page is built. It is read to gate the Next button and as a
    /// fallback source of the client name for the CSV file.
    /// </summary>
    private List<FilesRadioButton> clientRadioButtons = new List<FilesRadioButton>();

    public void Start()
    {
        reportCreationOutput.Hide();
        
        foreach (var opts in outputFormatSelectors)
        {
            InstrumentUtil.SetDropdownOptions<Util.OutputFormats>(opts, true);
        }

        // Sets the starting choice of the first three format dropdowns, so outputFormatSelectors
        // must hold at least three entries.
        outputFormatSelectors[0].value = 1;
        outputFormatSelectors[1].value = 3;
        outputFormatSelectors[2].value = 0;


        // Subscribed in Start and removed in OnDestroy, unlike the handler added in OnEnable, so it
        // stays attached for the life of the object.
        PrintStickerRadio.RadioClickEvent += RadioClick;
        
        openDirectory2.onClick.AddListener(OpenTargetDirectory);
       
        selectAllButton.onClick.AddListener((() => SelectAll(true)));
        deselectAllButton.onClick.AddListener((() => SelectAll(false)));
        
        
        // The handler is called once by hand right after subscribing, so the stored-PDF toggle
        // starts in the right state before any click.
        pdfButton.OnClickEvent += UpdatePDFInteractability;
        UpdatePDFInteractability();
    }

    private void UpdatePDFInteractability()
    {
        // The stored-PDF option can only be used while PDF output is selected. Otherwise it
        // ignores clicks and is dimmed to 30% alpha.
        useStoredPDFsCanvasGroup.blocksRaycasts = useStoredPDFsCanvasGroup.interactable = pdfButton.Selected;
        useStoredPDFsCanvasGroup.alpha = pdfButton.Selected ? 1f : .3f;
    }

    public void OpenTargetDirectory()
    {
        string targetDirectory = outputPath;
        if (!string.IsNullOrEmpty(targetDirectory) && Directory.Exists(targetDirectory))
        {
            Application.OpenURL("file://" + targetDirectory);
        }
        else
        {
            Debug.LogError($"Directory does not exist: {targetDirectory}");
        }
    }

    /// <summary>
    /// Button listeners added here are cleared with RemoveAllListeners in OnDisable, so each enable
    /// starts with exactly one listener per button. Listeners added in Start are on other buttons
    /// and are not affected.
    /// </summary>
    private void OnEnable()
    {
        destinationDirectory.text = outputPath;
        previousButton.onClick.AddListener((() => GotoPage(false)));
        nextButton.onClick.AddListener((() => GotoPage(true)));
        restart.onClick.AddListener((() => GotoPage(0)));
        selectDestinationDirectory.onClick.AddListener((() => SelectDestinationDirectory()));
        // These two event subscriptions are removed in OnDisable as well.
        PrintStickerRadio.RadioClickEvent += RadioClickEvent;
        useStoredPDFs.OnClickEvent += UseStoredPDFsToggle;
        
    }

    void UseStoredPDFsToggle()
    {
        Debug.Log(useStoredPDFs.Selected);
        // Rebuilds the calibration list. When selected it lists only stored PDF calibrations,
        // otherwise only the non-PDF ones.
        GeneratePossiblePDFs(useStoredPDFs.Selected);
    }


    private void OnDisable()
    {
        previousButton.onClick.RemoveAllListeners();
        nextButton.onClick.RemoveAllListeners();        
        restart.onClick.RemoveAllListeners();
        selectDestinationDirectory.onClick.RemoveAllListeners();
        PrintStickerRadio.RadioClickEvent -= RadioClickEvent;
        useStoredPDFs.OnClickEvent -= UseStoredPDFsToggle;
    }

    private void OnDestroy()
    {
        PrintStickerRadio.RadioClickEvent -= RadioClick;
    }

    public override void Show(bool show = true)
    {
        base.Show(show);
        // Hides the progress overlay whenever the panel is shown, so a finished run's log does not
        // stay on screen.
        if (show)
            reportCreationOutput.Hide();
    }

    void SelectDestinationDirectory()
    {
        var paths = StandaloneFileBrowser.OpenFolderPanel("File name", outputPath, false);
        // When the folder dialog is cancelled, the old path is kept. The label is refreshed either
        // way.
        if (paths != null && paths.Length > 0)
        {
            outputPath = paths[0];
        }
        destinationDirectory.text = outputPath;
    }

    void RadioClick(PrintStickerRadio e)
    {
        StartCoroutine(FrameDelayCheckInteractivity());
    }

    IEnumerator FrameDelayCheckInteractivity()
    {
        // Waits until the end of the frame so the clicked button has updated its Selected state.
        // Only the Client page gates Next, and it needs at least one client ticked.
        yield return new WaitForEndOfFrame();
        if (currentIndex == 0)
        {
            bool validClient = false;
            foreach (var b in clientRadioButtons)
            {
                if (b.Selected)
                    validClient = true;
            }
            nextButton.interactable = validClient;
            
            
        }
    }
    
    void GotoPage (bool forward)
    {
        // On the last page the button reads GENERATE. It starts generation instead of changing
        // page.
        if (forward && currentIndex == pages.Count - 1) // final page
        {
            GenerateReport();
            return;
        }

      
        
        
        if (forward)
        {
            switch (currentIndex)
            {
                case 0:
                    // Adds an empty site map for each newly ticked client. Clients already present
                    // keep their entries.
                    foreach (string client in radioFamily.SelectedClients)
                    {
                        if (!data.plantsBySitesByClients.ContainsKey(client))
                        {
                            data.plantsBySitesByClients[client] =
                                new Dictionary<string, Dictionary<string, List<InstrumentObject>>>();
                        }
                    }

                    break;
                case 1:
                    // Each selected site is added under the client it was listed for; plants are
                    // added the same way in case 2.
                    foreach (string client in data.plantsBySitesByClients.Keys)
                    {
                        foreach (string site in radioFamily.SelectedSites)
                        {
                            // SelectedSites holds site names without their client, so the combined
                            // key decides where a site goes. For example, if clients A and B both
                            // have site X but only "A - X" is ticked, X is added under A only.
                            if (!data.plantsBySitesByClients[client].ContainsKey(site) && radioFamily.IsSelected(client + " - " + site))
                            {
                                data.plantsBySitesByClients[client][site] =
                                    new Dictionary<string, List<InstrumentObject>>();
                            }
                        }

                    }
                    break;
                case 2:
                    foreach (string client in data.plantsBySitesByClients.Keys)
                    {
                        foreach (string site in data.plantsBySitesByClients[client].Keys)
                        {
                            foreach (string plant in radioFamily.SelectedPlants)
                            {
                                if (!data.plantsBySitesByClients[client][site].ContainsKey(plant) && radioFamily.IsSelected(client + " - " + site + " - " + plant))
                                {
                                    data.plantsBySitesByClients[client][site][plant] = new List<InstrumentObject>();
                                }
                            }
                        }
                    }
                    break;
            }
        }
        else
        {
            // Going back throws away the level chosen on the earlier page, so it is collected
            // again on the next forward step. Back from Site clears all clients, back from Plant
            // clears every client's sites, and back from DateRange clears every plant. Back from
            // Output keeps everything.
            switch (currentIndex)
            {
                case 1:
                    data.plantsBySitesByClients.Clear();
                    Debug.Log("Clearing all");

                    break;
                case 2:
                    foreach (string client in data.plantsBySitesByClients.Keys.ToList())
                    {
                        data.plantsBySitesByClients[client].Clear();
                    }
                    break;
                case 3:
                    foreach (string client in data.plantsBySitesByClients.Keys.ToList())
                    {
                        foreach (string site in data.plantsBySitesByClients[client].Keys.ToList())
                        {
                            data.plantsBySitesByClients[client][site].Clear();
                        }
                    }
                    break;
            }
        }
        currentIndex = forward ? currentIndex + 1 : currentIndex - 1;

        // GotoPage(int) clamps the new index, so the field can never settle outside the page list.
        GotoPage(currentIndex);
    }

    /// <summary>
    /// Handle to the running generation coroutine, kept so CancelReport can stop it.
    /// </summary>
    Coroutine inProgressReportCreation;


    void GenerateReport()
    {
        inProgressReportCreation = StartCoroutine(GenerateReportCoroutine());
    }

    internal void CancelReport()
    {
        if (inProgressReportCreation != null)
        {
            StopCoroutine(inProgressReportCreation);
        }
    }

    /// <summary>
    /// Yields one frame per calibration so the progress text can redraw. Stopping the coroutine
    /// ends it before the CSV is written, while PDFs already made stay in the folder. The first CSV
    /// row is the header, and one file is written after the loop.
    /// </summary>
    IEnumerator GenerateReportCoroutine()
    {
        List<ICalibrationDataObject> performedCalibrations = new List<ICalibrationDataObject>();
        List<List<string>> csvValues = new List<List<string>>();
        
        csvValues.Add(csvSetup.headerTagsTitles);
        
        int i = 0;
        // The total is counted once, before the loop, and drives the progress display.
        int total = radioFamily.SelectedCalibrations.Count;
        

        reportCreationOutput.CommenceReports(total);
        
        foreach (var calObj in radioFamily.SelectedCalibrations)
        {
            yield return null;
            performedCalibrations.Add(calObj);

            InstrumentObject parent = InspecRealm.instance.FindParentInstrument(calObj);
            
            if (pdfButton.Selected)
            {
                // Stored PDF calibrations are exported only when the stored-PDF option is on, and
                // are skipped otherwise. All other calibrations are rendered as new PDFs.
                if (calObj is PDFCalibrationDataObject && useStoredPDFs.Selected)
                {
                    pdfCreator.ExportPDF(calObj as PDFCalibrationDataObject, outputPath, "", outputFormatSelectors);
                }
                else if(!(calObj is PDFCalibrationDataObject))
                {
                    pdfCreator.CreatePDF(calObj, outputPath, outputFormatSelectors);
                }
                else
                {
                    Debug.Log("not picked up");
                }
               
            }
            
            Debug.Log(calObj.GetType());
            
            // Only non-PDF calibrations give CSV rows. Each row goes through Util.SanitizeCsvRow
            // because CreateCSV joins cells with plain commas.
            if (csvButton.Selected && !(calObj is PDFCalibrationDataObject))
            {
                csvValues.Add(Util.SanitizeCsvRow(csvSetup.CreateLine(calObj,parent)));
            }

            reportCreationOutput.UpdateProgress(++i, total, parent, calObj);
        }

        if (csvButton.Selected)
        {
            CreateCSV(csvValues, outputPath, BuildOutputFileName());
        
            
        }
        
        reportCreationOutput.ConcludeReports(i);


    }


    /// <summary>
    /// Builds "client_dates_Ncal". The client part is the single client name, "MultiClient" when
    /// there are several, or "UnknownClient" when there are none. The date part is one day, or the
    /// earliest and latest selected days joined by "_to_", both in yyyy-MM-dd. For example, one
    /// client "North", two different days and 12 calibrations give
    /// "North_&lt;min&gt;_to_&lt;max&gt;_12cal". The result is then sanitized and cut to 60
    /// characters.
    /// </summary>
    private string BuildOutputFileName()
    {
        var uniqueClientNames = data.plantsBySitesByClients.Keys.Where(k => !string.IsNullOrEmpty(k)).ToList();
        string clientName;
        if (uniqueClientNames.Count == 1)
            clientName = uniqueClientNames[0];
        else if (uniqueClientNames.Count > 1)
            clientName = "MultiClient";
        else
        {
            // Falls back to the labels of the ticked client buttons when data holds no non-empty
            // client key.
            var selected = clientRadioButtons.Where(rb => rb != null && rb.Selected)
                                             .Select(rb => rb.content.text)
                                             .Distinct()
                                             .ToList();
            if (selected.Count == 1) clientName = selected[0];
            else if (selected.Count > 1) clientName = "MultiClient";
            else clientName = "UnknownClient";
        }

        var selection = calenderSelect.date.Content.Selection;
        DateTime minDate, maxDate;
        // With no day selected, the name uses today's date.
        if (selection.Count == 0)
        {
            minDate = maxDate = DateTime.Today;
        }
        else
        {
            // Finds the earliest and latest day in one pass, so the order in which days were
            // selected does not matter.
            minDate = maxDate = selection.GetItem(0);
            for (int i = 1; i < selection.Count; i++)
            {
                var d = selection.GetItem(i);
                if (d < minDate) minDate = d;
                if (d > maxDate) maxDate = d;
            }
        }

        string dateRange = minDate == maxDate
            ? minDate.ToString("yyyy-MM-dd")
            : $"{minDate:yyyy-MM-dd}_to_{maxDate:yyyy-MM-dd}";

        string numCalsPart = $"{radioFamily.SelectedCalibrations.Count}cal";
        
        string outputTitle = string.Format("{0}_{1}_{2}", clientName, dateRange, numCalsPart);
        outputTitle = Util.SanitizeFileName(outputTitle);
        // The cut happens after sanitizing, so a long client name can push the date or count part
        // off the end.
        if (outputTitle.Length > 60) outputTitle = outputTitle.Substring(0, 60);
        
        return outputTitle;
    }

    /// <summary>
    /// Writes one comma-joined line per row and replaces any file with the same name. Failures are
    /// shown in the progress log instead of being thrown, and an IOException gets its own message
    /// because a file held open by another program is reported that way.
    /// </summary>
    private void CreateCSV(List<List<string>> dataList, string outputPath, string outputTitle)
    {
        var sb = new StringBuilder();
        foreach (var row in dataList)
        {
            sb.AppendLine(string.Join(",", row));
        }

        string fullPath = Util.GetPlatformPath(Path.Combine(outputPath, outputTitle + ".csv"));
        reportCreationOutput.UpdateProgress("Creating CSV document to target path: " + fullPath);
        
        try
        {
            File.WriteAllText(fullPath, sb.ToString());
            reportCreationOutput.UpdateProgress("CSV document written successfully.");
        }
        catch(IOException e) 
        {
            reportCreationOutput.UpdateProgress("Failed to write to csv file - check to ensure it's not currently opened. " + fullPath + ": " + e.Message);

        }
        catch (Exception e)
        {
            reportCreationOutput.UpdateProgress("Failed to write to csv file. " + fullPath + ": " + e.Message);
        }
    }

    /// <summary>
    /// Runs at the end of the frame so the newly made client buttons all start unticked, then
    /// checks the Next button again.
    /// </summary>
    IEnumerator DelaySetRadioButtonState(List<FilesRadioButton> radioButtons)
    {
        yield return new WaitForEndOfFrame();
        foreach (var ch in radioButtons)
        {
            ch.Select(false);
        }
        StartCoroutine(FrameDelayCheckInteractivity());
    }

    void SelectAll(bool select)
    {
        // Acts on every button under buildPoint, which holds only the current page's entries
        // because each page build destroys the old ones.
        var entries = buildPoint.GetComponentsInChildren<FilesRadioButton>();
        foreach (var entry in entries)
        {
            entry.Select(select);
        }
        StartCoroutine(FrameDelayCheckInteractivity());
        // The calibration count in the subtitle is refreshed here only on the Output page.
        if (pages[currentIndex].page == FilesPages.Output)
        {
            StartCoroutine(PostFrameUpdate()); 
        }
    }

    void GotoPage(int index)
    {
        // Clamping keeps both the field and the pages lookup in range, even for the restart call
        // with 0.
        currentIndex = index = Mathf.Clamp(index, 0, pages.Count-1);
        previousButton.gameObject.SetActive(currentIndex > 0);
        previousButton.interactable = currentIndex > 0;
        nextButton.interactable = currentIndex <= pages.Count - 1;
        restart.gameObject.SetActive(currentIndex == pages.Count - 1);
        nextButtonText.text = (index == pages.Count-1) ? "GENERATE" : "NEXT >";
        
        
        var nextPage = pages[index];
        
        title.text = nextPage.Title;
        Util.DestroyChildren(buildPoint);

        // Turns off every page group first, then turns on only the group for the new page's type.
        foreach (var pageTypeEntry in pagesByPageType)
        {
            foreach (var objectPageByType in pageTypeEntry.Value)
            {
                objectPageByType.SetActive(false);
            }
        }

        foreach (var pageByPageType in pagesByPageType[nextPage.pageType])
        {
            pageByPageType.SetActive(true);
        }

        selectAllButton.gameObject.SetActive(nextPage.page != FilesPages.DateRange);
        deselectAllButton.gameObject.SetActive(nextPage.page != FilesPages.DateRange);
        
        // Entering the Client page clears all saved choices, so restart begins again with an empty
        // selection.
        if (nextPage.page == FilesPages.Client)
        {
            clientRadioButtons.Clear();
            data.plantsBySitesByClients.Clear();
            foreach (string client in InspecRealm.instance.GetUniqueGroup(InspecRealm.GroupType.client))
            {
                FilesRadioButton entry = Instantiate(radioButton, buildPoint);
                // familyID is set from each Set call's return value, so it ends up holding the
                // value from the last button made.
                radioFamily.familyID = entry.SetClient(client, client);
                clientRadioButtons.Add(entry);
            }
            StartCoroutine(DelaySetRadioButtonState(clientRadioButtons));
        }


        else if (nextPage.page == FilesPages.Site)
        {
            foreach (string client in data.plantsBySitesByClients.Keys)
            {
                foreach (string site in InspecRealm.instance.GetUniqueGroup(InspecRealm.GroupType.site, client))
                {
                    
                    FilesRadioButton entry = Instantiate(radioButton, buildPoint);
                    radioFamily.familyID = entry.SetSite(site, client + " - " + site);
                }
            }
        }
        else if (nextPage.page == FilesPages.Plant)
        {
            foreach (var clientKVP in data.plantsBySitesByClients)
            {
                string client = clientKVP.Key;
                foreach (var siteKVP in clientKVP.Value)
                {                    
                    string site = siteKVP.Key;
                    
                    var plants = InspecRealm.instance.GetUniqueGroup(InspecRealm.GroupType.plant, site, client);
                    Debug.Log(plants.Count);

                    foreach (string p in plants)
                    {
                        FilesRadioButton entry = Instantiate(radioButton, buildPoint);
                        radioFamily.familyID = entry.SetPlant(p, client + " - " + site + " - " + p);
                    }
                }
            }
        }
        else if (nextPage.page == FilesPages.DateRange)
        {
            // Entering the date page clears the calendar, so days must be picked again after going
            // back.
            calenderSelect.date.Content.Selection.Clear();
        }
        else if (nextPage.page == FilesPages.Output)
        {
            GeneratePossiblePDFs(useStoredPDFs.Selected);
        }

        // The Client page is the only one that passes false here.
        radioFamily.UpdateChildren(nextPage.page != CreateFilesSubpanel.FilesPages.Client);
        StartCoroutine(PostFrameUpdate());
    }

    /// <summary>
    /// Adds one button for each calibration on the instruments at every chosen client, site and
    /// plant whose local date is in the calendar selection. The argument picks stored PDF
    /// calibrations only or non-PDF ones only. collectedObjs is rebuilt for each client, so one
    /// client never lists the same calibration twice.
    /// </summary>
    void GeneratePossiblePDFs(bool usedHistoricalData)
    {
        Util.DestroyChildren(buildPoint);

        foreach (var clientKVP in data.plantsBySitesByClients)
        {
            string client = clientKVP.Key;
            var value = clientKVP.Value;
            
            List<ICalibrationDataObject> collectedObjs = new List<ICalibrationDataObject>();
            
            foreach (var sitekvp in value)
            {
                string site = sitekvp.Key;
                foreach (var plantKVP in sitekvp.Value)
                {
                    string plant = plantKVP.Key;
                    var siteInstruments = InspecRealm.instance.GetMatchingInstruments(client, site, plant, true);

                    foreach (InstrumentObject instr in siteInstruments)
                    {
                        var calibrations = instr.performedCalibrations;
                        foreach (var c in calibrations)
                        {
                            if (collectedObjs.Contains(c))
                            {
                                Debug.Log("! Already exists");
                                continue;
                            }
                            if (calenderSelect.date.Content.Selection.Contains(c.Date.LocalDateTime))
                            {
                                if (usedHistoricalData)
                                {
                                    if (c is PDFCalibrationDataObject)
                                    {
                                        FilesRadioButton frb = Instantiate(radioButton, buildPoint);
                                        radioFamily.familyID = frb.Set(instr, c, client + "- " + site + "- " + plant + "- " + instr.tagIdentifier + "- " + c.GetType().ToString().Substring(0, 8) + ": " + Util.ToLocalDate(c.Date));
                                        collectedObjs.Add(c);
                                    }
                                }
                                else
                                {
                                    if (!(c is PDFCalibrationDataObject))
                                    {                            
                                        FilesRadioButton frb = Instantiate(radioButton, buildPoint);
                                        radioFamily.familyID = frb.Set(instr, c, client + "- " + site + "- " + plant + "- " + instr.tagIdentifier + "- " + c.GetType().ToString().Substring(0, 8) + ": " + Util.ToLocalDate(c.Date));
                                        collectedObjs.Add(c);
                                    }
                                }
                               
                            }
                            
                        }
                    }
                }
            }
        }
        
        radioFamily.UpdateChildren(true);

        StartCoroutine(PostFrameUpdate());
        
    }

    void RadioClickEvent(PrintStickerRadio e)
    {
        StartCoroutine(PostFrameUpdate());
    }

    /// <summary>
    /// Counts the ticked entries after the frame ends, so the subtitle shows the count after the
    /// click has been applied.
    /// </summary>
    IEnumerator PostFrameUpdate()
    {
        yield return new WaitForEndOfFrame();
        var entries = radioFamily.GetPrintStickerRadios();
        int totalSelected = 0;
        foreach (var entry in entries)
        {
            if (entry.Selected)
                totalSelected++;
        }
        subtitle.text = "Calibrations to create: " + totalSelected;
    }

    public override void OnOpen()
    {
        base.OnOpen();
        // Every open starts at the first page, and the page is built only in play mode.
        currentIndex = 0;
        if (Application.isPlaying)
        {
            GotoPage(currentIndex);
        }
        reportCreationOutput.Hide();
    }
}

/*
 * Shows one saved project's summary and, when run, prints a sticker and writes one CSV row for
 * each instrument in the project. Set must be called first: it binds the edit and execute buttons
 * to the given project id and fills the labels. Execute reads the project's "CSV" and "Printer"
 * definitions. GeneratePrintDefinition turns the printer items into sticker settings, and the CSV
 * items marked "InUse" choose the columns, each matched against the drag controller's field list.
 * The output folder is kept in PlayerPrefs under pathKey and is shared by the folder picker, the
 * open-folder button and the export.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine.UI;
using SFB;
using MongoDB.Bson;
using Realms;
using UnityEngine;
using System;
using System.IO;

public class BuildProjectAction : BuildProjectMenu
{
    [SerializeField]
    private TMP_Text projectName;
    [SerializeField]
    private TMP_Text summaryValue;
    [SerializeField]
    private TMP_Text destinationDirectory;
    [SerializeField]
    private TMP_Text output;
    [SerializeField]
    private TMP_Text printerQueue;
    [SerializeField]
    private Button setDirectory;
    [SerializeField]
    private Button showDirectory;
    [SerializeField]
    private Button editButton;
    [SerializeField]
    private Button executeJob;
    [SerializeField]
    private UICSVDragController csv;

    /// <summary>
    /// Reads and writes PlayerPrefs directly, so a chosen folder persists between sessions; until
    /// one is chosen the user's profile folder is returned.
    /// </summary>
    private string outputPath
    {
        get
        {
            return PlayerPrefs.GetString(pathKey, Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
        }
        set
        {
            PlayerPrefs.SetString(pathKey, value);
        }
    }
    /// <summary>
    /// PlayerPrefs key used by both the getter and the setter of outputPath.
    /// </summary>
    string pathKey = "FileOutputProjectPath";
    /// <summary>
    /// Only the folder buttons are wired here; the edit and execute buttons depend on the project
    /// and are rebound in Set.
    /// </summary>
    private void Start()
    {
        showDirectory.onClick.AddListener(OpenDirectory);
        setDirectory.onClick.AddListener(SelectDestinationDirectory);
    }

    private void OpenDirectory()
    {
        if (!string.IsNullOrEmpty(outputPath) && Directory.Exists(outputPath))
        {
            Application.OpenURL("file://" + outputPath);
        }
        else
        {
            Debug.LogError("Directory does not exist: " + outputPath);
        }
    }
    private void SelectDestinationDirectory()
    {
        // Opens a single-selection folder panel at the current path. Cancelling yields no path,
        // which leaves the stored path unchanged, but the label is refreshed either way.
        string[] paths = StandaloneFileBrowser.OpenFolderPanel("File name", outputPath, false);

        if (paths != null && paths.Length > 0)
        {
            outputPath = paths[0];
        }
        destinationDirectory.text = outputPath;
    }
    public void Set(ObjectId id)
    {
        ProjectObject projectObject = ProjectObject.GetProjectObject(id);

        // Removes the old listeners so that after switching projects a click does not also run or
        // edit the previously shown project.
        editButton.onClick.RemoveAllListeners();
        executeJob.onClick.RemoveAllListeners();

        editButton.onClick.AddListener(() => { Edit(id); });
        executeJob.onClick.AddListener(() => { Execute(id); });

        projectName.text = projectObject.projectName;
        summaryValue.text = projectObject.includedInstruments.Count.ToString() + " Tags";
        destinationDirectory.text = outputPath;
        output.text = "Awaiting start.";
    }

    private void Execute(ObjectId projectID)
    {
        // Looks the project up again by id at click time, so changes saved after Set are used.
        ProjectObject projectObject = ProjectObject.GetProjectObject(projectID); ;
        output.text = "Executing.";
        // The project name goes straight into the file name, so a name with path-invalid
        // characters makes the write below fail, which the status text reports.
        string outputFilePath = Path.Combine(outputPath, $"{projectObject.projectName}_Instruments.csv");

        List<string> targetRows = new List<string>();
        // Field catalogue for instrument exports. Each entry pairs a fieldValue key with a
        // humanReadable title and produces the cell values for an instrument.
        List<FileCreationCSVDataValue> fields = csv.csvCells[UICSVCelloutput.ExportTypes.instrumentObject];

        // Both definitions are written together by the edit panel's save, and both are used below
        // without a null check.
        ProjectDefinitionObject csvDefinition = projectObject.GetDefinitionObject("CSV");
        ProjectDefinitionObject printerDefinition = projectObject.GetDefinitionObject("Printer");

        foreach (ProjectDefinitionItem item in printerDefinition.items)
        {
            Debug.Log($"{item.name} - {item.value}");
        }

        PrintDefinitionValue printDefinition = GeneratePrintDefinition(printerDefinition);

        // Columns follow the order of the items in the saved CSV definition. Only items whose
        // value is exactly "InUse" become columns.
        List<string> inUseFieldNames = csvDefinition.items
            .Where(item => item.value == "InUse")
            .Select(item => item.name)
            .ToList();
        Debug.Log($"In-use field names count: {inUseFieldNames.Count}");

        foreach (string readable in inUseFieldNames)
        {
            Debug.LogError($"IN USE: {readable}");
        }

        // Each header cell is the catalogue's title for the field; a name missing from the
        // catalogue is written as the raw name.
        string header = string.Join(",", inUseFieldNames.Select(fieldName =>
        {
            var field = fields.FirstOrDefault(f => f.fieldValue == fieldName);
            return field == null ? fieldName : field.humanReadable; // Fall back to field name if not found
        }));

        targetRows.Add(header);

        foreach (ObjectId o in projectObject.includedInstruments)
        {
            InstrumentObject instrument = InspecRealm.instance.CurrentRealm.Find<InstrumentObject>(o);
            // Takes the last entry of the calibration list. LastOrDefault gives null when there is
            // none, and that null is passed to every field's GetCSVValue.
            ICalibrationDataObject data = instrument.performedCalibrationsExclPDF.LastOrDefault();
            var cells = new List<string>();

            // The sticker is printed before the row is built, so stickers are still printed even
            // if the file write later fails.
            PrintingUtility.instance.Print(new PrintStickerData(instrument, printDefinition));

            // Cells are added in the same order as inUseFieldNames so they line up with the
            // header. A field with no catalogue entry or no value still adds an empty cell. For
            // example, for columns a, b and c where b has no value, the row is "a,,c".
            foreach (string fieldName in inUseFieldNames)
            {
                FileCreationCSVDataValue matchingField = fields.FirstOrDefault(f => f.fieldValue == fieldName);
                if (matchingField != null)
                {
                    List<string> values = matchingField.GetCSVValue(data, instrument);
                    if (values != null && values.Count > 0)
                    {
                        // Multi-valued fields are joined with ';' so they stay in one
                        // comma-separated column; the row is quoted where needed when joined below.
                        cells.Add(string.Join(";", values)); // Using ';' as delimiter for list items
                    }
                    else
                    {
                        cells.Add(""); // Fallback for empty or null data
                    }
                }
                else
                {
                    cells.Add(""); // Fallback for missing field
                }
            }
            targetRows.Add(string.Join(",", Util.SanitizeCsvRow(cells))); // Using ',' as delimiter for different fields
        }

        try
        {
            // A write failure is logged and shown in the status text instead of "Executed.".
            File.WriteAllLines(outputFilePath, targetRows);
            Debug.Log($"CSV file generated successfully at: {outputFilePath}");
        }
        catch (Exception e)
        {
            Debug.LogError($"Failed to write CSV file: {e.Message}");
            output.text = $"Failed to write CSV file: {e.Message}";
            return;
        }

        output.text = "Executed.";
    }

    /// <summary>
    /// Sticker settings sent with each instrument to PrintStickerData. GeneratePrintDefinition
    /// fills stickerWidth, date and the four show flags.
    /// </summary>
    [System.Serializable]
    public class PrintDefinitionValue
    {
        public string stickerWidth;
        public string tagID;
        public string date;
        public string qrCode;
        public bool showQRCode;
        public bool showEI;
        public bool showIANZ;
        public bool showDateAndTag;
    }

    /// <summary>
    /// Maps printer item names to settings. A flag is true only when its value is exactly "True",
    /// and a missing item leaves the flag false. dateType starts as today's date text, so without a
    /// "DateElement" item it never equals "CURRENT DATE", and the stored "date" item, if any, is
    /// kept. With DateElement set to "CURRENT DATE", the date becomes today in the current
    /// culture's short format.
    /// </summary>
    PrintDefinitionValue GeneratePrintDefinition(ProjectDefinitionObject printerDefinition)
    {
        PrintDefinitionValue printDefinition = new();
        string dateType = DateTime.Now.ToShortDateString();
        string date = DateTime.Now.ToShortDateString();
        
        foreach (var item in printerDefinition.items)
        {
            if (item.name == "labelSize")
                printDefinition.stickerWidth = item.value;
            else if (item.name == "QR CODE")
                printDefinition.showQRCode = item.value == "True";
            else if (item.name == "E&I LOGO")
                printDefinition.showEI = item.value == "True";
            else if (item.name == "IANZ LOGO")
                printDefinition.showIANZ = item.value == "True";
            else if (item.name == "TAG IDENTIFIER & DATE")
                printDefinition.showDateAndTag = item.value == "True";
            else if (item.name == "DateElement")
                dateType = item.value;
            else if (item.name == "date")
                date = item.value;
        }

        if (dateType == "CURRENT DATE")
        {
            date = DateTime.Now.ToShortDateString();
        }
        printDefinition.date = date;
        Debug.Log($"out with {printDefinition.date}");

        return printDefinition;
    }

    /// <summary>
    /// Shows the edit menu before calling Set, because Set starts a coroutine, which Unity runs
    /// only on an active object.
    /// </summary>
    private void Edit(ObjectId projectID)
    {
        projectHome.ShowMenu(projectHome.edit);
        projectHome.edit.Set(projectID);
    }
}

/*
 * Builds calibration and checksheet reports as PDFs with PdfSharp, saves each under a client,
 * site, plant, tag and date folder, uploads it to S3 and records the result in Realm. A public
 * entry point starts a coroutine that creates a fresh PDFRuntime and draws the sections through
 * PDFCreatorUtilities, which work on this component's shared gfx, page and yPoint. The file is
 * then saved with retries and a collision-free name before the upload coroutine runs. Only Windows
 * players and the editor draw PDFs; on any other platform the work is queued through JobController
 * instead. ExportPDF copies an already generated PDF to a chosen folder, downloading it first when
 * needed and re-entering itself from the download callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using com.spacepuppygames.PDFSimplePrinter;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using Realms;
using TMPro;

public partial class PDFCreator : SerializedMonoBehaviour
{
    [SerializeField] private Texture2D texture;
    [SerializeField] private Sprite cynotiaLogo;

    [SerializeField] private Sprite checkboxEmpty;
    [SerializeField]  private Sprite checkboxTick;

    [SerializeField] private CheckSheetScriptable ha;
    [SerializeField] private CheckSheetScriptable loop;

    /// <summary>
    /// Static copies of the checkbox sprites let code without a PDFCreator reference reach them;
    /// they are refreshed in OnValidate and, on platforms that can print, in Start.
    /// </summary>
    public static Sprite static_checkboxEmpty;
    public static Sprite static_checkboxTick;
    
    /// <summary>
    /// Maps the exact runtime type of a Realm object to its sheet layout; GetScriptable uses it for
    /// every object that is not a CheckSheetWindowPair.
    /// </summary>
    public Dictionary<System.Type, CheckSheetScriptable> checksheetsByRealmObject;

    /// <summary>
    /// Keyed by CheckSheetWindowPair.sheetType rather than by type, because pairs of one class can
    /// carry different sheet layouts.
    /// </summary>
    [SerializeField] public Dictionary<string, CheckSheetScriptable> genericPermutationsByRealmObject;
    
    /// <summary>
    /// Every generation run replaces this with a new PDFRuntime, so gfx, page and pages always
    /// refer to the document currently being built.
    /// </summary>
    public PDFRuntime pdfRuntime;

    /// <summary>
    /// Unity calls this in the editor when inspector values load or change, which keeps the static
    /// sprite copies in step while editing.
    /// </summary>
    void OnValidate()
    {
        static_checkboxEmpty = checkboxEmpty;
        static_checkboxTick = checkboxTick;
    }
    
    void Start()
    {
        // Only on a platform that can print is a runtime created and the utilities' static back
        // reference pointed at this instance; elsewhere pdfRuntime stays null.
        if (CanPerformPDFPrintJob())
        {
            pdfRuntime = new PDFRuntime(this);

            PDFCreatorUtilities.pdf = this;

            static_checkboxEmpty = checkboxEmpty;
            static_checkboxTick = checkboxTick;
        }
    }

    public XGraphics gfx { get
    {
        return pdfRuntime.Graphics;
    } }
    /// <summary>
    /// The last page in the list is always the drawing target, so after pdfRuntime.AddPage new
    /// content lands on the new page; an empty list makes the index -1 and List throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public PdfPage page { get
    {
        return pdfRuntime.pages[pdfRuntime.pages.Count - 1];
    } }
    public List<PdfPage> pages { get
    {
        return pdfRuntime.pages;
    }  set { pdfRuntime.pages = value; } }

    /// <summary>
    /// Window pairs are looked up by their sheetType string, and every other object by its exact
    /// runtime type, so a subclass does not match its base class's entry; a missing key throws
    /// KeyNotFoundException from the dictionary.
    /// </summary>
    public CheckSheetScriptable GetScriptable(RealmObject r)
    {
        if (r is CheckSheetWindowPair csw)
        {
            Debug.Log(csw.sheetType + " " + csw.baseData.calibrationConductedBy.fullName);
            return genericPermutationsByRealmObject[csw.sheetType];
        }
        return checksheetsByRealmObject[r.GetType()];
    }

    private string defaultOutputDirectoy = Constants.pdfLocation;

    /// <summary>
    /// Vertical drawing cursor on the current page; each run, and each page added for the sign-off
    /// block, resets it to the compass height plus 15 before the remaining sections are drawn.
    /// </summary>
    [SerializeField] public float yPoint = 20f;
    
    /// <summary>
    /// Looks up the parent instrument and passes an empty signature with affixAndUpload false, so
    /// the run only saves into path and marks its outcome finished without uploading.
    /// </summary>
    public string CreatePDF(ICalibrationDataObject calibration,string path, List<TMP_Dropdown> formatSelectors = default(List<TMP_Dropdown>))
    {
 
        return CreatePDF(calibration, InspecRealm.instance.FindParentInstrument(calibration), new byte[]{}, path, false, formatSelectors);
    }
    
    /// <summary>
    /// Only PDFCalibrationDataObject inputs are accepted, and anything else returns "Invalid File
    /// Format". A non-empty s3downloadparam is an error from an earlier download attempt and is
    /// returned unchanged. An empty return means the copy succeeded or a download is still pending.
    /// </summary>
    public string ExportPDF(ICalibrationDataObject calibration,string path, string s3downloadparam = "", List<TMP_Dropdown> formatSelectors = default(List<TMP_Dropdown>))
    {

        string message = "";
        if (calibration is PDFCalibrationDataObject pdf)
        {
       
            if (!string.IsNullOrEmpty(s3downloadparam))
            {
                Debug.Log("Download unsuccessful, bailing");
                return s3downloadparam;
            }
            Debug.Log("Format selectors " + (formatSelectors != null));
            // A local copy is copied straight away; otherwise the download below runs and this
            // method is called again from its completion callback.
            if (pdf.fileExistsLocally)
            {
                try
                {
                    var instrument = InspecRealm.instance.FindParentInstrument(calibration);
                    string sanitizedTagIdentifier = Util.SanitizeFileName(instrument.tagIdentifier);

                    // Without selectors the name is the sanitized tag, " _ ", and the
                    // AWS-formatted date, for example "PT-101 _ <date>.pdf".
                    string filename = formatSelectors != null ? 
                        BuildOutputFilename(calibration, formatSelectors, instrument) :
                        sanitizedTagIdentifier+" _ "+ (calibration.Date).ToAWSFormat()+".pdf";

                    string destinationPath = Path.Combine(path, filename);
            
                    // On a collision the numbered variants are tried in order: if "PT-101.pdf"
                    // exists, "PT-101 (1).pdf" is tried next, then "PT-101 (2).pdf", until a free
                    // name is found.
                    if (File.Exists(destinationPath))
                    {
                        Debug.LogWarning($"File already exists. Renaming new file: {destinationPath}");

                        int counter = 1;
                        string nameWithoutExt = Path.GetFileNameWithoutExtension(filename);
                        string ext = Path.GetExtension(filename);
                        string dirPath = Path.GetDirectoryName(destinationPath);

                        do
                        {
                            string attemptedFileName = $"{nameWithoutExt} ({counter}){ext}";
                            destinationPath = Path.Combine(dirPath, attemptedFileName);
                            counter++;
                        } while (File.Exists(destinationPath));

                        filename = Path.GetFileName(destinationPath);
                    }

                    // File.Copy is called without overwrite; any exception from the copy or the
                    // lookups above lands in the catch, and its text becomes the returned message.
                    File.Copy(pdf.localPath, destinationPath);
                    Debug.Log($"File copied successfully to {destinationPath}");
                    message = "";
                }
                catch (Exception ex)
                {
                    Debug.LogError($"Error copying file: {ex.Message}");
                    message = ex.Message;
                }
            }
            else
            {
                

                // The download runs asynchronously. Progress is only logged, and completion goes
                // to HandleDownloadCompletion, which calls ExportPDF again with the outcome.
                AWSBucket.instance.DownloadPDFObject(pdf, progress =>
                        {
                            // Handle progress (e.g., update a progress bar)
                            Debug.Log($"Download progress: {progress}");
                        }, 
                        (success, exception) =>
                        {
                            // Handle completion
                            HandleDownloadCompletion(success, exception, path, pdf, formatSelectors);
                        });
                // Returns before the download finishes, so the caller gets the same empty string
                // it would get after a successful copy.
                return "";
            }
        }
        else
        {
           return "Invalid File Format";
        }
        return message;

    }
    
    private void HandleDownloadCompletion(bool success, Exception exception, string path, PDFCalibrationDataObject o, List<TMP_Dropdown> formatSelectors = null)
    {
        // Passes an error text on failure so the re-entered ExportPDF returns early; on success
        // the empty text lets it copy the file if it now exists locally. The caller already had
        // its answer, so an error is logged.
        string message = ExportPDF(o, path, success ? "" : "Unable to download pdf", formatSelectors);
        // Only a non-empty message from the re-entered ExportPDF is logged, together with the
        // object's storage path and the exception text if one exists.
        if (!string.IsNullOrEmpty(message))
        {
            Debug.LogError(message + ": " + o.localAndS3Path + " " + exception?.Message);
        }
    }

    /// <summary>
    /// Starts the checksheet coroutine and returns at once; there is no outcome object, so progress
    /// is visible only through updater and the logs.
    /// </summary>
    internal void CreatePDF(ICheckSheetCommonObject currentCheckSheet, InstrumentObject instrumentObject, byte[] signature, bool createJob = true, JobStatusUpdater updater = null)
    {
        Debug.Log("Creating checksheet common");
        
        // Start the coroutine chain
        StartCoroutine(CreatePDFSequence(
            currentCheckSheet,
            instrumentObject,
            signature,
            createJob,
            updater
        ));
    }
    
    /// <summary>
    /// The order is: check the platform, create the runtime, draw the compass, billboard, sheet
    /// values and sign-off, then save with retries and start the upload. On a platform that cannot
    /// print, a job is queued when createJob is true, and nothing is drawn.
    /// </summary>
    private System.Collections.IEnumerator CreatePDFSequence(ICheckSheetCommonObject currentCheckSheet, InstrumentObject instrumentObject, byte[] signature, bool createJob = true, JobStatusUpdater updater = null)
    {
        Debug.Log("Creating checksheet common");
        if (! CanPerformPDFPrintJob())
        {
            if (createJob)
            {
                JobController.instance.CreateJob(currentCheckSheet, instrumentObject, signature);
            }
            yield break;
        }

        if (updater != null)
        {
            updater.UpdateStatus("Creating PDF");
        }
        // A new runtime per run keeps pages from an earlier document out of this one.
        pdfRuntime = new PDFRuntime(this);
        
        pdfRuntime.SetupPersistants(instrumentObject.tagIdentifier, currentCheckSheet.Date, instrumentObject.clientIdentifier, "INSPECTION CHECKS", signature);
        XFont font = new XFont("Verdana", 20, XFontStyleEx.Bold);
        yPoint = 0;

        // The compass is drawn first, labelled "Page 1", and its returned height plus 15 becomes
        // the cursor's start for the rest of the page.
        var compassHeight = PDFCreatorUtilities.CreateCompass(this, instrumentObject.tagIdentifier,
            currentCheckSheet.Date.ToLocalDate(), (instrumentObject).clientIdentifier, "Page 1");
        yPoint = 0;
        yPoint += compassHeight;
        yPoint += 15;
        PDFCreatorUtilities.CreateSpacer(this, 7);
        var checkSheetTitle = currentCheckSheet.HumanReadableName().ToUpper();
        // Window pairs use their sheetType as the title instead of the readable type name; both
        // are upper-cased when passed to the billboard.
        if (currentCheckSheet is CheckSheetWindowPair csw)
        {
            checkSheetTitle = csw.sheetType; 
        }
        PDFCreatorUtilities.CreateBillboard(this, "E&I", (instrumentObject).clientIdentifier, checkSheetTitle.ToUpper(), "CHECKSHEET");
        PDFCreatorUtilities.CreateSpacer(this, 7);

        // This ReadPDFValues overload is a coroutine and is waited for, so the sign-off block is
        // drawn only after every sheet value is on the page.
        yield return StartCoroutine(PDFInstrumentUtility.ReadPDFValues(currentCheckSheet, this,
            GetScriptable(currentCheckSheet as RealmObject), instrumentObject, 0.35f, signature));  
        // The "Calibration Conducted by" header and details are added only for sheets that are not
        // window pairs.
        if(currentCheckSheet is not CheckSheetWindowPair)
        {     
            PDFCreatorUtilities.CreateHeader(this, "Calibration Conducted by:", false);
            PDFCreatorUtilities.CalibrationConductionDetails(this,
            currentCheckSheet.baseData.calibrationConductedBy.fullName, currentCheckSheet.baseData.date, signature,
            cynotiaLogo);
        }
        int retries = 3;
        // The folder is Constants.clientLocation followed by the client, site, plant and tag
        // identifiers and the AWS-formatted calibration date.
        string dir = Path.Combine(Constants.clientLocation, instrumentObject.clientIdentifier,instrumentObject.siteIdentifier, instrumentObject.plantIdentifier ,instrumentObject.tagIdentifier, currentCheckSheet.Date.Date.ToLocalTime().ToAWSFormat());
        string sanitizedTagIdentifier = Util.SanitizeFileName(instrumentObject.tagIdentifier);
        // The full type name from GetType().ToString() sits between " _" and "_ ", for example
        // "PT-101 _Namespace.SheetType_ <date>.pdf".
        string filename = Path.Combine(dir, $"{sanitizedTagIdentifier} _{currentCheckSheet.GetType().ToString()}_ {currentCheckSheet.Date.ToAWSFormat()}.pdf");

        // Ensure directory exists
        string directoryPath = Path.GetDirectoryName(filename);
        if (!Directory.Exists(directoryPath))
        {
            Debug.Log("Directory not found. Creating directory: " + directoryPath);
            Directory.CreateDirectory(directoryPath);
        }

        // Up to three attempts are made, and only IOException is retried. After the third failure
        // the loop ends with nothing uploaded and no status sent to updater.
        while (retries > 0)
        {
            try
            {
                if (File.Exists(filename))
                {
                    Debug.LogWarning($"File already exists. Renaming new file: {filename}");
    
                    int counter = 1;
                    string newFilename = filename;

                    // Each pass builds the candidate from the original name, so the numbers never
                    // stack: the sequence goes "x (1).pdf", "x (2).pdf", never "x (1) (2).pdf".
                    while (File.Exists(newFilename))
                    {
                        newFilename = Path.Combine(
                            Path.GetDirectoryName(filename),
                            Path.GetFileNameWithoutExtension(filename) + $" ({counter})" + Path.GetExtension(filename)
                        );
                        counter++;
                    }
    
                    filename = newFilename;
                }

                // Attempt to save the document
                pdfRuntime.document.Save(filename);
                Debug.Log("Successfully saved PDF to: " + filename);

                // The upload coroutine is started but not awaited, so this sequence finishes as
                // soon as the save succeeds.
                StartCoroutine(UploadCheckSheetPDF(instrumentObject, currentCheckSheet, filename, updater));

                break; // Success, exit loop
            }
            catch (IOException ioEx)
            {
                Debug.LogError("IO Exception encountered while saving PDF: " + ioEx.Message);

                // If this is the last retry, report the failure
                if (retries <= 1)
                {
                    Debug.LogError("Exhausted retries. Unable to save PDF.");
                }

                // Wait before retrying
                System.Threading.Thread.Sleep(500);
            }

            retries--;
        }
    }

    
    /// <summary>
    /// Each dropdown's selected option text is parsed with Enum.TryParse, which is case-sensitive
    /// by default, and options that fail to parse add nothing. Each recognised format appends its
    /// part plus "_"; the trailing underscore is then removed and ".pdf" appended. With "tag" then
    /// "YYYYMMDD" selected, the result is "PT-101_&lt;yyyy-MM-dd&gt;.pdf"; with nothing recognised,
    /// it is just ".pdf".
    /// </summary>
    private string BuildOutputFilename(ICalibrationDataObject calibration, List<TMP_Dropdown> formatSelectors, InstrumentObject instrument = null)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();

        foreach (var dropdown in formatSelectors)
        {
      
            if (Enum.TryParse(dropdown.options[dropdown.value].text, out Util.OutputFormats format))
            {
                switch (format)
                {
                    case Util.OutputFormats.YYYYMMDD:
                        sb.Append(calibration.Date.LocalDateTime.ToString("yyyy-MM-dd"));
                        break;
                    case Util.OutputFormats.DDMMYYYY:
                        sb.Append(calibration.Date.LocalDateTime.ToString("dd-MM-yyyy"));
                        break;
                    case Util.OutputFormats.tag:
                        sb.Append(Util.SanitizeFileName(instrument.tagIdentifier));
                        break;
                    case Util.OutputFormats.owner:
                        // With no instrument, the owner, plant and site cases append nothing, but
                        // the separator below is still added, so adjacent underscores can appear.
                        if (instrument != null) sb.Append(Util.SanitizeFileName(instrument.clientIdentifier));
                        break;
                    case Util.OutputFormats.plant:
                        if (instrument != null) sb.Append(Util.SanitizeFileName(instrument.plantIdentifier));
                        break;
                    case Util.OutputFormats.site:
                        if (instrument != null) sb.Append(Util.SanitizeFileName(instrument.siteIdentifier));
                        break;
                }
                sb.Append("_");
            }
         
        }

        // Remove last underscore
        if (sb.Length > 0) sb.Remove(sb.Length - 1, 1);

        sb.Append(".pdf");

        Debug.LogError(sb);
        return sb.ToString();
    }
    /// <summary>
    /// Results are reported through outcome: value carries a message and endOfLine becomes true
    /// when the run stops. That happens here on bad input, on an unprintable platform, on save
    /// failure or when upload is off; with upload on, AffixPDFToInstrumentAndUpload sets it later.
    /// Sections are drawn in order: description, inspection, test gear, calibration table, optional
    /// valve timing, notes, images and sign-off.
    /// </summary>
    public System.Collections.IEnumerator CreatePDFSequence(
        ICalibrationDataObject calibration,
        InstrumentObject instrument,
        byte[] signature,
        PDFOutcome outcome,
        string path = null,
        bool affixAndUpload = true,
        List<TMP_Dropdown> formatSelectors = null,
        bool createJob = true,
        JobStatusUpdater updater = null, PDFCalibrationDataObject prevPDF = null
    )
    {
        //Argument validation

        if ((calibration == null) || (instrument == null))
        {
            Debug.LogError("Fatal Calibration / Instrument null " + (calibration == null) + " | " + (instrument == null));
            outcome.value = "Calibration or Instrument data is missing";
            outcome.endOfLine = true;
            yield break;
        }
        
        //Can this platform print PDFs?
        //If not, abort and create a job for it to be performed later.
        if (!CanPerformPDFPrintJob())
        {
            // On an unprintable platform the job is queued only if createJob is true, the outcome
            // gets a fixed marker value and is ended, and no runtime is created.
            if(createJob) JobController.instance.CreateJob(calibration, instrument, signature);
            Debug.Log("Job created");
            outcome.value = "iOS";
            outcome.endOfLine = true;
            if (updater != null)
            {
                updater.UpdateStatus("Creating PDF");
            }
            yield break;
        }
        if (instrument == null)
        {
            Debug.LogError("No instrumentobject, bailing out");
            outcome.value = "No Attached Instrument";
            outcome.endOfLine = true;

            yield break;
        }
        if (updater != null)
        {
            updater.UpdateStatus("Creating PDF");
        }
        // A fresh runtime per run, as in the checksheet sequence, keeps earlier pages out of this
        // document.
        pdfRuntime = new PDFRuntime(this);
     
        pdfRuntime.SetupPersistants(instrument.tagIdentifier, calibration.Date, (instrument).clientIdentifier, "Instrumentation Calibration Sheet", signature);
        XFont font = new XFont("Verdana", 20, XFontStyleEx.Bold);
        float compassHeight = PDFCreatorUtilities.CreateCompass(this, instrument.tagIdentifier,
            calibration.Date.ToLocalDate(), (instrument).clientIdentifier, "Page 1");
        //Instrument Header
        yPoint = 0;
        yPoint += compassHeight;
        yPoint += 15;
        PDFCreatorUtilities.CreateSpacer(this, 7);
        PDFCreatorUtilities.CreateBillboard(this, "E&I", (instrument).clientIdentifier, "Instrumentation Calibration Sheet", InstrumentUtil.GetInstrumentFullDescription(instrument.equipmentCode) );
        PDFCreatorUtilities.CreateSpacer(this, 7);
        
        //Description Header
        PDFCreatorUtilities.CreateHeader(this, "Description", false);
        // This ReadPDFValues overload returns its values directly, unlike the coroutine used for
        // checksheets, and they are laid out in two columns.
        var ReadableValues = PDFInstrumentUtility.ReadPDFValues(instrument, calibration, 0.35f);
        PDFCreatorUtilities.CreateColumnSet(this, ReadableValues, 2, 13);
        PDFCreatorUtilities.CreateSpacer(this, 7);
         
        //Inspection Header
        PDFCreatorUtilities.CreateHeader(this, "Inspection", false);
        ReadableValues = PDFInstrumentUtility.ReadInspectionValues(instrument, calibration, .7f);
        PDFCreatorUtilities.CreateColumnSet(this, ReadableValues, 2, 13);
        PDFCreatorUtilities.CreateSpacer(this, 7);
       
        //Test Gear Header
        PDFCreatorUtilities.CreateHeader(this, "Test Gear Used", false);
        PDFTableSet tableSet = PDFInstrumentUtility.ReadTestGear(instrument, calibration);
        PDFCreatorUtilities.CreateTable(this, tableSet, PDFCreatorUtilities.TableFormatType.standard);
        PDFCreatorUtilities.CreateSpacer(this, 7);
  
        
        //Calibration Header
        PDFCreatorUtilities.CreateHeader(this, "Calibration", false);
        tableSet = PDFInstrumentUtility.ReadCalibration(instrument, calibration);
        Debug.Log("TYPE IS "+ calibration.GetType());
        // Control valves with scada or cvLoop set get the dropped variant of the double-headed
        // table; every other calibration, including other control valves, gets the plain one.
        if(calibration is ControlValveCalibrationDataObject cvc) {
            if (cvc.scada || cvc.cvLoop)
            {
                PDFCreatorUtilities.CreateDroppedDoubleHeadedTable(this, tableSet, calibration);

            }
            else
            {
                PDFCreatorUtilities.CreateDoubleHeadedTable(this, tableSet, calibration);
            }
        }
        else
        {
            PDFCreatorUtilities.CreateDoubleHeadedTable(this, tableSet, calibration);
        }

        ControlValveCalibrationDataObject cv = calibration as ControlValveCalibrationDataObject;
        // The property pattern is false for null, so the timing section is drawn only for a
        // control valve whose timing flag is set.
        if (cv is { timing: true })
        {
            PDFCreatorUtilities.CreateSpacer(this,7);
            PDFCreatorUtilities.CreateHeader(this, "Valve Stroke Timing Test", false);
            PDFCreatorUtilities.CreateValveStrokeTimingTest(this, cv.valveStrokeTimingOpen, cv.valveStrokeTimingClose);
        }
        
        PDFCreatorUtilities.CreateSpacer(this, 7);

        
        PDFCreatorUtilities.CreateHeader(this, "Notes", false);
        PDFCreatorUtilities.CreateNotesField(this, calibration.baseObject.notes);
        
        PDFCreatorUtilities.CreateSpacer(this, 7);
        
        
       

        
        //Attached Files
        if (calibration.baseObject.attachedFileObjects != null &&
            calibration.baseObject.attachedFileObjects.Count > 0)
        {
            // Images are placed by a coroutine that is waited for, so the sign-off block is
            // measured against the cursor where the images end.
            yield return StartCoroutine(
                PDFCreatorUtilities.CreateImagePartition(this, calibration.baseObject.attachedFileObjects));
        }

        // Measures the sign-off block with its header, without keeping it, so the block can move
        // to a new page whole instead of splitting.
        double currentHeight = PDFCreatorUtilities.CalculateContentHeight(
            this,
            () => PDFCreatorUtilities.CalibrationConductionDetails(this,
                calibration.baseObject.calibrationConductedBy.fullName, calibration.baseObject.date, signature,
                cynotiaLogo),
            true,
            "Calibration Conducted by:"
        );
        
        // After AddPage the new page becomes the drawing target, its compass gets the current
        // count, such as "Page 2" when there are now two pages, and the cursor resets as on page
        // one.
        if (this.NeedsNewPage(currentHeight))
        {
            pdfRuntime.AddPage();
            compassHeight = PDFCreatorUtilities.CreateCompass(this, instrument.tagIdentifier,
                calibration.Date.ToLocalDate(), (instrument).clientIdentifier, $"Page {pages.Count}");
            yPoint = 0;
            yPoint += compassHeight;
            yPoint += 15;
            PDFCreatorUtilities.CreateSpacer(this, 7);
        }
        PDFCreatorUtilities.CreateHeader(this, "Calibration Conducted by:", false);
        PDFCreatorUtilities.CalibrationConductionDetails(this,
            calibration.baseObject.calibrationConductedBy.fullName, calibration.baseObject.date, signature,
            cynotiaLogo);
        
        //Save Location
        
        string localAndS3path = Path.Combine(Constants.clientLocation, instrument.clientIdentifier, instrument.siteIdentifier, instrument.plantIdentifier, instrument.tagIdentifier, calibration.Date.Date.ToLocalTime().ToAWSFormat());
        string sanitizedTagIdentifier = Util.SanitizeFileName(instrument.tagIdentifier);

        string filename = formatSelectors != null ? 
            BuildOutputFilename(calibration, formatSelectors, instrument) :
            sanitizedTagIdentifier+" _ "+ (calibration.Date).ToAWSFormat()+".pdf";

        // path is treated as a folder: a null path falls back to the default client folder, and
        // the file name is joined onto whichever folder is used.
        path = Path.Combine(path ?? localAndS3path, filename);
        Debug.Log("Saving PDF to: " + path);
        
        // Ensure directory exists
        if (!Directory.Exists(Path.GetDirectoryName(path)))
        {
            Debug.Log("Directory not found. Creating directory: " + Path.GetDirectoryName(path));
            Directory.CreateDirectory(Path.GetDirectoryName(path));
        }
        int retries = 3;
        while (retries > 0)
        {
            try
            {
                if (File.Exists(path))
                {
                    Debug.LogWarning($"File already exists. Renaming new file: {path}");

                    int counter = 1;
                    string newPath = path;

                    while (File.Exists(newPath))
                    {
                        newPath = Path.Combine(
                            Path.GetDirectoryName(path),
                            Path.GetFileNameWithoutExtension(path) + $" ({counter})" + Path.GetExtension(path)
                        );
                        counter++;
                    }

                    path = newPath;
                }

                // Retries follow the same rules as the checksheet save, with the same numbered
                // renaming on collision.
                pdfRuntime.document.Save(path);
                Debug.Log("Successfully saved PDF to: " + path);

                // Success, exit loop
                break;
            }
            catch (IOException ioEx)
            {
                Debug.LogError("IO Exception encountered while saving PDF: " + ioEx.Message);

                // On the last failed attempt the outcome is ended with an error message and the
                // coroutine stops, so no upload is started.
                if (retries <= 1)
                {
                    Debug.LogError("Exhausted retries. Unable to save PDF.");
                    // The failure message is stored in outcome.value, and the caller stops waiting.
                    outcome.value = "Failed to save PDF after multiple attempts.";
                    outcome.endOfLine = true;
                    yield break;
                }

                // Wait before retrying
                System.Threading.Thread.Sleep(500);
            }
            retries--;
        }
        
        if (affixAndUpload)
        {
            if (updater != null)
            {
                updater.UpdateStatus("Uploading");
            }
            // The upload coroutine is started, not awaited, and it is what ends the outcome;
            // callers polling endOfLine therefore wait through the upload.
            StartCoroutine(
                AffixPDFToInstrumentAndUpload(instrument, calibration, calibration.Date, path, pdfRuntime, outcome,
                    updater, prevPDF));
        }
        else
        {
            // With upload off, the outcome is ended with value left unset.
            outcome.endOfLine = true;
        }
        
        Debug.Log("Uploading PDF from: " + path);

    }


    /// <summary>
    /// Starts the calibration sequence and returns immediately; the outcome object stays local to
    /// this method.
    /// </summary>
    public string CreatePDF(ICalibrationDataObject calibration, InstrumentObject instrument, byte[] signature, string path = null, bool affixAndUpload = true,
            List<TMP_Dropdown> formatSelectors = default(List<TMP_Dropdown>), bool createJob = true, JobStatusUpdater updater = null)
        {
            var outcome = new PDFOutcome();

            StartCoroutine(CreatePDFSequence(calibration, instrument, signature, outcome, path, affixAndUpload,
                formatSelectors, createJob, updater ));
            return "TODO; outcome value";
        }

        /// <summary>
        /// Returns the outcome at once, while the run is still going; callers poll endOfLine and
        /// then read value. Passing prevPDF reuses an existing record instead of creating one.
        /// </summary>
        public PDFOutcome CreatePDFOutcome(ICalibrationDataObject calibration, InstrumentObject instrument, byte[] signature,
            PDFCalibrationDataObject prevPDF, string path = null, bool affixAndUpload = true,
            List<TMP_Dropdown> formatSelectors = default(List<TMP_Dropdown>), bool createJob = true, JobStatusUpdater updater = null)
        {
            var outcome = new PDFOutcome();

            StartCoroutine(CreatePDFSequence(calibration, instrument, signature, outcome, path, affixAndUpload,
                formatSelectors, createJob, updater, prevPDF ));
            return outcome;
        }

        /// <summary>
        /// A shared mutable result between the running coroutine and its caller; endOfLine is set
        /// only once the run has stopped for any reason.
        /// </summary>
        public class PDFOutcome
        {
            public string value;
            public bool endOfLine;
        }
        

        /// <summary>
        /// Builds or reuses the PDF record, mirrors the saved file to the record's local path,
        /// uploads it, then stores the upload result in Realm and ends the outcome with "Uploaded"
        /// or "Upload failed".
        /// </summary>
        IEnumerator AffixPDFToInstrumentAndUpload(InstrumentObject i, ICalibrationDataObject c,
            DateTimeOffset date, string path, PDFRuntime runtime, PDFOutcome outcome, JobStatusUpdater updater = null, PDFCalibrationDataObject prevPDF = null)
        {
            PDFCalibrationDataObject pdfObject = prevPDF != null ? prevPDF : new PDFCalibrationDataObject(i, c,
                date, path);

            UploadS3ResponseContainer container = new UploadS3ResponseContainer();
            ToastPanel.Toast(ToastPanel.ToastType.NewCalibrationAdded);
            Constants.onUIRefresh.Invoke();
            
            // CreateDirectory does nothing if the folder already exists, so this is safe to call
            // on every run.
            Directory.CreateDirectory(Path.GetDirectoryName(pdfObject.localPath));
            // An existing local copy is replaced, so it matches the upload below, which always reads
            // from path, the file just saved.
            if (Path.GetFullPath(pdfObject.localPath) != Path.GetFullPath(path))
            {
                Debug.Log("COPY TO " + pdfObject.localPath);
                File.Copy(path, pdfObject.localPath, true);
            }

            // UploadFile fills container.response, which is read only after the upload coroutine
            // completes.
            yield return StartCoroutine(AWSBucket.instance.UploadFile(path, pdfObject.localAndS3Path, (container)));
            // Realm only allows changes to managed objects inside a write transaction. A reused
            // prevPDF is already in the instrument's list, so only a new record is added.
            InspecRealm.instance.CurrentRealm.Write(() =>
            {
                pdfObject.UploadedToS3 = container.response.Success;
                if (prevPDF == null)
                {
                    i.performedPDFCalibrations.Add(pdfObject);
                }
            });
            Constants.onUIRefresh.Invoke();
            if(updater != null)
            {
                updater.UpdateStatus(container.response.Success ? "Uploaded" : "Upload failed");
            }
            outcome.value = container.response.Success ? "Uploaded" : "Upload failed";
            outcome.endOfLine = true;
        }

        /// <summary>
        /// Before uploading, the file must exist and be at least 512 bytes; otherwise the upload
        /// stops with a status message and no record is created.
        /// </summary>
        internal IEnumerator UploadCheckSheetPDF(InstrumentObject instrument, ICheckSheetCommonObject checkSheet,string path, JobStatusUpdater updater =  null)
        {
            if (updater != null)
            {
                updater.UpdateStatus("Uploading");
            }

            if (!File.Exists(path))
            {
                Debug.LogError("Upload aborted – file not found: " + path);
                if (updater != null)
                {
                    updater.UpdateStatus("PDF missing – upload cancelled");
                }
                yield break;
            }

            FileInfo fileInfo = new FileInfo(path);
            if (fileInfo.Length < 512)
            {
                Debug.LogError($"Upload aborted – file too small ({fileInfo.Length} bytes): {path}");
                if (updater != null)
                {
                    updater.UpdateStatus("PDF invalid – upload cancelled");
                }
                yield break;
            }
            
            // The record is linked to the checksheet by several identifiers; the value set on
            // boundCalibration here is replaced with checkSheet.ID inside the write below.
            PDFCalibrationDataObject pdfObject = new PDFCalibrationDataObject(instrument, checkSheet,path);
            
            pdfObject.linkingID = checkSheet.linkingID;
            pdfObject.baseObject.linkedID = checkSheet.baseData.linkingIdentifier;
            pdfObject.hexSet = checkSheet.baseData.linkingIdentifier.ToString();
            pdfObject.boundCalibration = checkSheet.baseData.linkingIdentifier;
    
            UploadS3ResponseContainer container = new UploadS3ResponseContainer();
                    
            yield return StartCoroutine(AWSBucket.instance.UploadFile(path, pdfObject.localAndS3Path, (container)));
            
            if(container.response.Success)
            {
                pdfObject.UploadedToS3 = true;
                if (updater != null)
                {
                    updater.UpdateStatus("Uploaded");
                }
            }
            else
            {
                pdfObject.UploadedToS3 = false;
            }
            // The record is stored whether or not the upload succeeded, with UploadedToS3 set to
            // match the upload result; adding it to the instrument's list inside the write is what
            // stores it in the realm.
            InspecRealm.instance.CurrentRealm.Write(() =>
            {
                pdfObject.boundCalibration = checkSheet.ID;                
                instrument.performedPDFCalibrations.Add(pdfObject);
                
            });
            Constants.onUIRefresh.Invoke();


        }

        public float GenerateHeader(PdfPage page, string path, float yPoint)
        {
            XRect destRect = new XRect(0.0, 0.0, page.Width, 100);
            using var image = XImage.FromFile(path);

            return yPoint;
        }
        
        /// <summary>
        /// Only the Windows player and the Windows editor return true; on every other platform
        /// callers queue a job instead of drawing.
        /// </summary>
        public static bool CanPerformPDFPrintJob()
        {
            if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
            {
                return true;
            }
            return false;
        }


    }

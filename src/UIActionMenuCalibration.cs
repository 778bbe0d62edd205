/*
 * Drives one card in the action menu, which shows a calibration, an imported PDF calibration, a
 * check sheet or a PDF job for an instrument. The Set overloads fill the title, date and visible
 * buttons. Objects that carry a PDF go through SetDataObject into linkedDataObjects, and the
 * chevron arrows step through that list by currentPDFIndex while UpdateCurrentPDFUI redraws the
 * label, icon and arrows. PDFClick uses the `downloaded` flag written by SetStatus to choose
 * between opening a local file, regenerating and re-uploading a PDF missing from S3, or
 * downloading it through AWSBucket. Delete soft-deletes the card's objects in Realm after a
 * confirmation dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DG.Tweening;
using Realms;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;
using Debug = UnityEngine.Debug;

public class UIActionMenuCalibration : MonoBehaviour {
    // ===========================================================================
    //  UI Elements
    // ===========================================================================
    [Header("UI Elements")] [SerializeField]
    private Button deleteButton;

    [SerializeField] public TMP_Text titleObject;
    [SerializeField] public TMP_Text date;
    [SerializeField] public TMP_Text pdfTitle;

    [SerializeField] private Button checksheetButton;
    [SerializeField] private Button rawDataButton;
    [SerializeField] private Button pdfButton;

    [SerializeField] private Button leftButtonPDF;
    [SerializeField] private Button rightButtonPDF;

    [SerializeField] private Image fileStateIcon;
    [SerializeField] private Image loaderIcon;

    [Header("Assets")] [SerializeField] private Sprite pdfSprite;
    [Header("Assets")] [SerializeField] private Sprite cloudSprite;
    [Header("Assets")] [SerializeField] private Sprite downloadFailed;
    [Header("Assets")] [SerializeField] private Sprite existsAsJob;
    [Header("Assets")] [SerializeField] private Sprite notUploaded;


    //   the Button on the prefab that holds chevron arrows
    [SerializeField] private Transform buttonBase;


    /// <summary>
    /// Assigned by the instrument-taking Set overloads and read by Delete, ShowRawData and the
    /// check-sheet regeneration path.
    /// </summary>
    [Header("Data")] [SerializeField] private InstrumentObject instrumentObject;
    /// <summary>
    /// Set by Set(instrument, calibration); for an imported calibration it is the same object that
    /// also sits in linkedDataObjects.
    /// </summary>
    [SerializeField] public ICalibrationDataObject calibrationDataObject;
    /// <summary>
    /// Set by Set(instrument, check sheet); when non-null, PDFClick regenerates through the
    /// check-sheet path and Delete includes it.
    /// </summary>
    [SerializeField] public ICheckSheetCommonObject checkSheetCommonObject;

    /// <summary>
    /// Copies fileExistsLocally of the last PDF passed to SetStatus, so PDFClick is only correct
    /// once SetStatus has run for the shown entry.
    /// </summary>
    private bool downloaded = false;

    /// <summary>
    /// Holds the entries the chevrons step through; SetDataObject keeps it free of duplicates, and
    /// linkedDataObject caches the entry at currentPDFIndex.
    /// </summary>
    private List<IDataObject> linkedDataObjects = new List<IDataObject>();
    private IDataObject linkedDataObject;
    private int currentPDFIndex = 0;

    private void Start() {
        SetupListeners();
        InitializeUI();
    }


    /// <summary>
    /// Writes each linked entry's kind and linkingID to the log. The switch labels an object by its
    /// first matching case, and entries whose linkingID equals the parent calibration's are marked.
    /// </summary>
    void QueryLinkedDataObjects() {
        Debug.Log($"[QueryLinkedDataObjects] ➊ LinkedDataObjects.Count = {linkedDataObjects.Count}");
        for (int i = 0; i < linkedDataObjects.Count; i++) {
            var child = linkedDataObjects[i];
            string info = "";

            switch (child) {
                case PDFCalibrationDataObject p:
                    info = $"PDF  • linkingID={p.linkingID}  • boundCalibration={p.boundCalibration}  • type={p.PDFValueType}";
                    break;
                case JobPDFObject job:
                    info = $"JOB  • linkingID={job.linkingID}  • calibrationID={job.calibrationID}  • status={job.status}";
                    break;
                case ICheckSheetCommonObject cs:
                    info = $"CHECKSHEET • linkingID={cs.linkingID}";
                    break;
                case ICalibrationDataObject cal:
                    info = $"CALIBRATION • linkingID={cal.linkingID}";
                    break;
                default:
                    info = $"{child.GetType().Name} • linkingID={child.linkingID}";
                    break;
            }

            bool matches = calibrationDataObject != null && child.linkingID == calibrationDataObject.linkingID;

            Debug.Log($"  {(i + 1)}. {info}{(matches ? "   <— matches parent" : "")}");
        }

        // If we have a parent calibration, show it explicitly too:
        if (calibrationDataObject != null) {
            var p = calibrationDataObject;
            Debug.Log($"Parent CALIBRATION • linkingID={p.linkingID}");
        }
    }
    private void SetupListeners() {
        rawDataButton.onClick.AddListener(ShowRawData);
        pdfButton.onClick.AddListener(PDFClick);
        // The null-conditional skips wiring when no delete button is assigned.
        deleteButton?.onClick.AddListener(Delete);
        leftButtonPDF.onClick.AddListener(() => NavigatePDF(false));
        rightButtonPDF.onClick.AddListener(() => NavigatePDF(true));
    }


    private void InitializeUI() {
        UpdateButtonsVisibility();
    }

    private void UpdateButtonsVisibility() {
        // The arrow base shows only with two or more entries; with a null or single-entry list it
        // is hidden.
        bool showButtonBase = linkedDataObjects != null && linkedDataObjects.Count > 1;

        if (buttonBase) {
            buttonBase.gameObject.SetActive(showButtonBase);
        }
    }

    // ------------------------------------------------------------------
    //  INTERNAL CODE:  Update all UI elements for the currentPDFIndex
    // ------------------------------------------------------------------
    private void NavigatePDF(bool forward) {
        // Steps do not wrap: with 3 entries at index 2, forward gives 3, which fails the bounds
        // check and leaves the index at 2.
        int direction = forward ? 1 : -1;
        int newIndex = currentPDFIndex + direction;

        // bounds check
        if (newIndex >= 0 && newIndex < linkedDataObjects.Count) {
            currentPDFIndex = newIndex;
            UpdateCurrentPDFUI();
        }
    }

    /// <summary>
    /// Requires currentPDFIndex to be a valid index into linkedDataObjects; SetDataObject,
    /// NavigatePDF and ReuploadPDF call it only after setting or keeping one.
    /// </summary>
    private void UpdateCurrentPDFUI() {
        linkedDataObject = linkedDataObjects[currentPDFIndex];
        // Refreshes the state icon and the downloaded flag for the newly current entry before the
        // label is built.
        SetStatus(linkedDataObject,false);

        // Hide/Show the arrow base
        buttonBase.gameObject.SetActive(linkedDataObjects.Count > 1);

        // “1/3” style label
        bool multiple = (linkedDataObjects.Count > 1);
        // With 3 entries at index 1 the prefix is "2/3 - ", so a job reads "2/3 - Job - <status>".
        // A single entry gets no prefix.
        string prefix = multiple ? $"{(currentPDFIndex + 1)}/{linkedDataObjects.Count} - " : "";

        // Title depends on the object type
        if (linkedDataObject != null) {
            switch (linkedDataObject) {
                case JobPDFObject job:
                    pdfTitle.text = prefix + "Job - " + job.status;
                    break;
                case PDFCalibrationDataObject p:
                    pdfTitle.text = prefix + "PDF";
                    break;
                default:
                    pdfTitle.text = prefix + "Item";
                    break;
            }
        }
        else {
            pdfTitle.text = "";
        }


        // With 3 entries, index 0 disables left and enables right, and index 2 does the reverse; a
        // single entry disables both.
        leftButtonPDF.interactable = multiple && currentPDFIndex > 0;
        rightButtonPDF.interactable = multiple && currentPDFIndex < (linkedDataObjects.Count - 1);
    }

    /// <summary>
    /// Only PDF entries act. A local copy is opened first; otherwise a PDF not yet in S3 is
    /// regenerated and a PDF that is in S3 is downloaded.
    /// </summary>
    private void PDFClick() {
        if (linkedDataObject is PDFCalibrationDataObject p) {
            
            
            
            
            
            if (downloaded) {
                OpenDownloadedPDF();
            }
            else if (!downloaded && !p.UploadedToS3) {
                // pls start the upload again
                if (checkSheetCommonObject != null) {
                    // A check sheet's PDF is made again by the check-sheet path, which records a
                    // new PDF in place of this one.
                    InspecRealm.instance.CurrentRealm.Write(() => p.isDeleted = true);
                    // Returns at once, skipping the button lock and upload wait used on the
                    // calibration path below.
                    Constants.instance.pdfCreator.CreatePDF(checkSheetCommonObject, instrumentObject, checkSheetCommonObject.baseData.calibrationConductedBy.signatureData);
                    return;
                }
                // The existing PDF object is passed in, and the returned outcome is polled by
                // ReuploadPDF for progress text and completion.
                PDFCreator.PDFOutcome outcome =
                    Constants.instance.pdfCreator.CreatePDFOutcome(calibrationDataObject, InspecRealm.instance.GetSelectedInstrument(),
                        calibrationDataObject.baseObject.calibrationConductedBy.signatureData, p);
                // Stays disabled until ReuploadPDF finishes, so a second click cannot start
                // another regeneration.
                pdfButton.interactable = false;

                StartCoroutine(ReuploadPDF(outcome, p));
            }
            else {
                StartPDFDownload(p);
            }

       
        }
        else if (linkedDataObject is JobPDFObject job) {
            
            Debug.Log("Job event clicked, nothing to do?");
        }
    }

    /// <summary>
    /// Polls once a second until the outcome reports end of line and the PDF is marked uploaded. t
    /// counts the waits: the loop breaks when ++t reaches 21, so it gives up after about 21
    /// seconds. Offline, it shows a message for one second instead, and in both cases it waits 2
    /// more seconds before re-enabling the button and redrawing.
    /// </summary>
    IEnumerator ReuploadPDF(PDFCreator.PDFOutcome outcome, PDFCalibrationDataObject p) {

       

        if(Util.IsInternetAvailable()) { 
        pdfTitle.text = "Upload in progress";
        int t = 0;
        while (!outcome.endOfLine || !p.UploadedToS3) {
            yield return new WaitForSeconds(1);
            // Shows the creator's latest progress text; the UpdateCurrentPDFUI call at the end
            // replaces it with the normal label.
            pdfTitle.text = outcome.value;
            if (++t > 20) {
                break;
            }
        }
    }
        else {
          pdfTitle.text = "No internet to upload";
          yield return new WaitForSeconds(1);
        }
        
        // An imported calibration's card now refers to the PDF object; a calibration's card keeps
        // its calibration, which later deletes and raw-data views use.
        if (calibrationDataObject is PDFCalibrationDataObject) calibrationDataObject = p;
        
        yield return new WaitForSeconds(2);

        pdfButton.interactable = true;
        
        UpdateCurrentPDFUI();
        
    }

    void LogPDFPath() {
        // Logs the path only when the current entry is a PDF.
        if (linkedDataObject is PDFCalibrationDataObject {localAndS3Path: var v}) {
            var p = linkedDataObject as PDFCalibrationDataObject;
            Debug.Log(p.localAndS3Path);
        }
    }

    /// <summary>
    /// A local file that fails validation is deleted and its PDF is marked as not uploaded, so with
    /// downloaded cleared the next click takes the regeneration branch of PDFClick instead of
    /// reopening the bad file.
    /// </summary>
    private void OpenDownloadedPDF() {
        if (linkedDataObject is PDFCalibrationDataObject p) {
            if (!Util.IsPdfValid(p.localPath)) {
                ToastPanel.Toast(ToastPanel.ToastType.InvalidPDF);
                Debug.LogError($"Corrupt PDF: {p.localPath}");
                File.Delete(p.localPath);
        var realm = InspecRealm.instance.CurrentRealm;
        // When a Realm write transaction is already open, the property is set inside it rather
        // than starting a second write.
        if(realm.IsInTransaction) {
        
          p.UploadedToS3 = false;
        }
        else {
          realm.Write(() => {
            p.UploadedToS3 = false;
          });
        }

        downloaded = false;
       
       
        SetStatus(p);
      
      
        return;
      }

      ViewPDFPanel panel =(ViewPDFPanel) ContextTarget.ShowPanel(typeof(ViewPDFPanel));
      panel.OpenPDF(p.localPath);
      return;
        
        }
        // Reached when the current entry is not a PDF, such as a job.
        Debug.LogError($"linked data object is {linkedDataObject.GetType()}");
        
    }

    /// <summary>
    /// Runs the same validity check and viewer opening as OpenDownloadedPDF for an arbitrary path,
    /// without any Realm update.
    /// </summary>
    public void TestPDF(string localPath) {
       
        if (!Util.IsPdfValid(localPath)) {
            ToastPanel.Toast(ToastPanel.ToastType.InvalidPDF);
                Debug.LogError($"Corrupt PDF: {localPath}");
                File.Delete(localPath);
        
        


        
        return;
      }

      ViewPDFPanel panel =(ViewPDFPanel) ContextTarget.ShowPanel(typeof(ViewPDFPanel));
      panel.OpenPDF(localPath);
      return;
        }
  

    /// <summary>
    /// Downloads the PDF object using the provided progress callback.
    /// </summary>
    /// <param name="p">The PDFCalibrationDataObject to download.</param>
    private void StartPDFDownload(PDFCalibrationDataObject p) {
        // Disable the button to prevent multiple simultaneous downloads.
        pdfButton.interactable = false;

        // Start the download.
        Debug.Log($"starting download of {p.localAndS3Path}");
        // The progress callback fills the loader icon as the download advances, and completion
        // goes to HandleDownloadCompletion.
        AWSBucket.instance.DownloadPDFObject(p,
            progress => {
                Debug.Log($"Download progress: {progress}");
                if (loaderIcon) {
                    loaderIcon.fillAmount = progress;
                }
            },
            HandleDownloadCompletion);
    }


    /// <summary>
    /// Handles the completion of the download process.
    /// </summary>
    /// <param name="success">Indicates whether the download was successful.</param>
    /// <param name="exception">The exception that occurred, if any.</param>
    private void HandleDownloadCompletion(bool success, Exception exception) {
        // On success the loader shrinks to zero over 0.15 s with DOTween, and SetStatus then
        // resets its scale and swaps the icon. On failure the fill returns to 0. The button is
        // re-enabled either way.
        if (success) {
            loaderIcon.fillAmount = 1;
            loaderIcon.transform.DOScale(Vector3.zero, .15f).SetEase(Ease.OutBack)
                .OnComplete(() => { SetStatus(linkedDataObject); });
            Debug.Log("Download completed successfully.");
        }
        else {
            loaderIcon.fillAmount = 0;
            Debug.LogError($"Download failed with exception: {exception}");
        }

        pdfButton.interactable = true;
    }

    private void Delete() {
        // 1) Gather all objects to delete

        var toDelete = new List<IDataObject>(linkedDataObjects);

        // An imported calibration is already in the list through SetDataObject, so the Contains
        // check keeps it from being counted twice.
        if (calibrationDataObject != null && !toDelete.Contains(calibrationDataObject)) {
            toDelete.Add(calibrationDataObject);
        }

        if (checkSheetCommonObject != null) {
            toDelete.Add(checkSheetCommonObject);
        }

        if (toDelete.Count == 0) {
            Debug.LogWarning("[Delete] Nothing to delete.");
            return;
        }

        // 2) Build a confirmation message
        string msg = $"Delete {toDelete.Count} related item{(toDelete.Count > 1 ? "s" : "")}?\n" +
                     "This will remove:\n";
        foreach (var item in toDelete) {
            msg += $" • {item.GetType().Name} (Bound Date={Util.ToLocalDate(item.Date, false)})\n";
        }

        // Objects are flagged with isDeleted rather than removed from Realm.
        void MarkAsDeleted() {
            foreach (var item in toDelete) {
                item.isDeleted = true;
            }
        }

        // 3) Show our modal dialog (Yes/No)
        UIModalDialog.Show(
            message: msg,
            onAccept: () => {
                // user pressed “Yes”
                var realm = InspecRealm.instance.CurrentRealm;
                // Marks the objects inside an open transaction if there is one, otherwise inside a
                // new write.
                if (realm.IsInTransaction) {
                    MarkAsDeleted();
                }
                else {
                    realm.Write(MarkAsDeleted);
                }
                // Announces the change at asset level for the instrument's tag once the flags are
                // written.
                SystemState.OnDomainUpdated.Invoke(instrumentObject.tagIdentifier,SystemState.Position.Asset);
                Debug.Log($"[Delete] Removed {toDelete.Count} items belonging to " +
                          instrumentObject.tagIdentifier);
            },
            onReject: () => { Debug.Log("[Delete] User cancelled."); });
    }

    /// <summary>
    /// Loads the instrument and calibration into the calibration panel, then shows it with that
    /// panel's revisit context.
    /// </summary>
    private void ShowRawData() {
        CreateCalibrationPanel ccp = ContextTarget.GetPanel<CreateCalibrationPanel>();
        ccp.Set(instrumentObject, calibrationDataObject);
        ContextTarget.ShowPanel(typeof(CreateCalibrationPanel), ccp.revisitCalibrationContext);
    }

    /// <summary>
    /// Adds or selects the PDF but leaves the title, date and instrument unchanged.
    /// </summary>
    public void Set(PDFCalibrationDataObject pdf) {
        SetDataObject(pdf);

        // make sure button is showing as the pdf 
        pdfButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// For a PDF-backed calibration the raw-data button gives way to the PDF button and the
    /// calibration joins the linked list; otherwise only raw data is offered.
    /// </summary>
    internal void Set(InstrumentObject i, ICalibrationDataObject c) {
        checksheetButton.gameObject.SetActive(false);
        titleObject.text = "CALIBRATION";

        instrumentObject = i;
        calibrationDataObject = c;
        date.text = Util.ToLocalDate(c.Date, false);

        if (c is PDFCalibrationDataObject p) {
            titleObject.text = "IMPORTED CALIBRATION";

            SetDataObject(p);

            rawDataButton.gameObject.SetActive(false);
            pdfButton.gameObject.SetActive(true);
        }

        else {
            titleObject.text = "CALIBRATION";
            rawDataButton.gameObject.SetActive(true);
            pdfButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Only the check-sheet button is shown. Loop and hazardous-area sheets get fixed titles, and
    /// other types keep the existing title text unless they are window pairs.
    /// </summary>
    internal void Set(InstrumentObject i, ICheckSheetCommonObject c) {
        checkSheetCommonObject = c;
        date.text = Util.ToLocalDate(c.Date!, false);
        rawDataButton.gameObject.SetActive(false);
        checksheetButton.gameObject.SetActive(true);
        pdfButton.gameObject.SetActive(false);

        instrumentObject = i;

        if (c is CheckSheetLoop) {
            titleObject.text = "LOOP CHECKSHEET";
        }
        else if (c is CheckSheetHazardousArea) {
            titleObject.text = "HA CHECKSHEET";
        }
        
        // Runs after the loop and hazardous-area checks, so for a window pair its sheetType,
        // upper-cased, or "CHECKSHEET" when that is null, becomes the title.
        if (c is CheckSheetWindowPair w) {
            titleObject.text = w.sheetType==null ? "CHECKSHEET" : w.sheetType.ToUpper();
            
            checksheetButton.onClick.AddListener(() =>
                ShowCheckSheet(i, w, c));
        }
        else {
            checksheetButton.onClick.AddListener(() =>
            ShowCheckSheet(i, c));
        }
        
    }

    private void ShowCheckSheet(InstrumentObject i, ICheckSheetCommonObject c) {
        var ccsp = ContextTarget.ShowPanel<CreateCheckSheetPanel>();
        ccsp.CreateCheckSheetWithExistingData(i, c);
    }

    private void ShowCheckSheet(InstrumentObject i, CheckSheetWindowPair w, ICheckSheetCommonObject c) {
        var ccsp = ContextTarget.ShowPanel<CreateCheckSheetPanel>();
        ccsp.CreateCheckSheetWithExistingData(i, c, w);

    }

    /// <summary>
    /// With the list [A, B], passing A selects index 0, while passing C appends it and selects
    /// index 2; the card is then redrawn.
    /// </summary>
    private void SetDataObject(IDataObject p) {
        if (linkedDataObjects.Contains(p)) {
            currentPDFIndex = linkedDataObjects.IndexOf(p);
        }
        else {
            linkedDataObjects.Add(p);
            currentPDFIndex = linkedDataObjects.Count - 1;
        }

        UpdateCurrentPDFUI();
    }

    /// <summary>
    /// Sets the job's date and instrument, then shows it through the job-only overload.
    /// </summary>
    internal void Set(InstrumentObject i, JobPDFObject jobObject) {
        date.text = Util.ToLocalDate(jobObject.Date, false);
        instrumentObject = i;
        Set(jobObject);
    }

    /// <summary>
    /// Three PDF states: a local file gives the PDF icon with the loader hidden and the title
    /// opaque; no local file and no upload gives the not-uploaded icon; otherwise the cloud icon
    /// shows with an empty loader and the title at 0.75 alpha. Zero-duration fades apply at once.
    /// Jobs get the job icon, and other types change nothing.
    /// </summary>
    void SetStatus(IDataObject o, bool overrideDownloadStatus = false) {
        if (o is PDFCalibrationDataObject p) {
            downloaded = (p.fileExistsLocally);
            Debug.Log("Setting status download " + downloaded +
                      "s3 " + p.UploadedToS3);
            // Undoes the shrink-to-zero applied after a completed download.
            loaderIcon.transform.localScale = Vector3.one;
            if (downloaded) {
                fileStateIcon.sprite = pdfSprite;
                loaderIcon.enabled = false;
                pdfTitle.DOFade(1, 0);
            }
            else if (!downloaded && !p.UploadedToS3) {
                fileStateIcon.sprite = notUploaded;
                loaderIcon.enabled = false;
            }
            else {
                fileStateIcon.sprite = cloudSprite;
                loaderIcon.enabled = true;
                loaderIcon.fillAmount = 0;
                pdfTitle.DOFade(.75f, 0);
            }
        }
        else if (o is JobPDFObject jpo) {
            loaderIcon.enabled = false;
            fileStateIcon.sprite = existsAsJob;
            Debug.Log("Set");
        }
    }

    /// <summary>
    /// Shows the PDF button and adds or selects the job as a linked entry.
    /// </summary>
    internal void Set(JobPDFObject o) {
        pdfButton.gameObject.SetActive(true);
        SetDataObject(o);
        Debug.Log("Set");
    }
}

/*
 * Lets the user choose PDF files, shows each one as an AttachedPDFDetail row under buildPoint with
 * a date read from its path, and uploads them through AWSBucket. Each successful upload records a
 * PDFCalibrationDataObject on the selected instrument in the Realm. createdAttachments is the
 * shared state: the file picker appends to it, a row's remove button takes from it, and the upload
 * pass replaces it with only the failed rows. currentlySelectedItem links one row to the date
 * picker, which writes its chosen date back into that row. The upload button shows only while the
 * list holds a row.
 */
using Bitsplash.DatePicker;
using SFB;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AttachPDFPanel : UIPanel
{
    [SerializeField]
    private TMP_Text uploadPDFSText;
    [SerializeField]
    private Button attachPDFS;
    [SerializeField]
    private Button uploadPDFS;
    [SerializeField]
    private Transform buildPoint;
    [SerializeField]
    private AttachedPDFDetail attachedPDFDetail;
    [SerializeField]
    private AttachedPDFDetail currentlySelectedItem;
    [SerializeField]
    private DatePickerSettings datepicker;

    [SerializeField]
    private GameObject datePickerObject;

    [SerializeField]
    private GameObject explanationObject;

    /// <summary>
    /// Holds the last folder used in the file picker, kept in PlayerPrefs under pathKey; with no
    /// stored value it falls back to the user's Documents folder.
    /// </summary>
    private string pathKey = "FileSingleInPDFPath";
    private string outputPath { get { return PlayerPrefs.GetString(pathKey, System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments)); } set { PlayerPrefs.SetString(pathKey, value); } }


    public List<AttachedPDFDetail> createdAttachments;

    bool attachmentsReady { get { if (createdAttachments.Count == 0) { return false; } return true;} }
    void OnEnable()
    {
        QueryListContents();
    }
    public override void Start()
    {
        // Writes the stored or default folder back, so the key exists in PlayerPrefs after the
        // first start.
        outputPath = PlayerPrefs.GetString(pathKey, System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments));
        Util.DestroyChildren(buildPoint);
        base.Start();
        attachPDFS.onClick.AddListener(OpenFileExplorer);

        uploadPDFS.onClick.AddListener(UploadFiles);
        // Single selection keeps Selection.GetItem(0) in OnDateUpdated pointing at the one chosen
        // date.
        datepicker.Content.SelectionMode = SelectionType.Single;
        datepicker.Content.OnSelectionChanged.AddListener(OnDateUpdated);
    }
    private void OpenFileExplorer()
    {
        List<string> pdfPaths = StandaloneFileBrowser.OpenFilePanel("Open PDF Files", outputPath, "pdf", true).ToList();
        // Only the first file's folder is remembered; with an empty list the folder stays the same
        // and no rows are built.
        if (pdfPaths.Count > 0)
        {
            outputPath = Path.GetDirectoryName(pdfPaths[0]);
        }
        GeneratePDFAttachmentLinks(pdfPaths);
    }
    private void UploadFiles()
    {
        StartCoroutine(UploadFilesSequence());
    }

    /// <summary>
    /// Blocks input for the whole upload; a failed file is noted and the loop moves on, so count
    /// only reaches the number that succeeded.
    /// </summary>
    private IEnumerator UploadFilesSequence()
    {
        Util.BlockPanelInteractivity(true,false);
        canvasGroup.interactable = false;

        int count = 0;
        List<AttachedPDFDetail> failed = new List<AttachedPDFDetail>();
        uploadPDFSText.text = "UPLOAD STARTING";
        // Waiting until the end of the frame lets the starting text render before the first
        // upload.
        yield return new WaitForEndOfFrame();
        foreach (AttachedPDFDetail a in createdAttachments)
        {
            // count holds the successes so far, so with three files this reads UPLOAD 0/3 first,
            // and it stays below the total if any upload fails.
            uploadPDFSText.text = "UPLOAD " + count + "/" + createdAttachments.Count;
            PDFCalibrationDataObject p = new PDFCalibrationDataObject(InspecRealm.instance.GetSelectedInstrument(), a.date, a.path);
            UploadS3ResponseContainer container = new UploadS3ResponseContainer();
            // Waits for the upload coroutine to finish, so container.response is set before it is
            // read.
            yield return StartCoroutine(AWSBucket.instance.UploadFile(a.path,p.localAndS3Path, container));

            if (container.response.Success)
            {
                p.UploadedToS3 = true;
                InstrumentObject localCopyInstrument = InspecRealm.instance.GetSelectedInstrument();
                Debug.Log(localCopyInstrument.performedPDFCalibrations.Count);
                // Realm changes must go through Write.
                InspecRealm.instance.CurrentRealm.Write(()=> localCopyInstrument.performedPDFCalibrations.Add(p));
                count++;
            }
            else
            {
                failed.Add(a);
            }
        }
        Util.BlockPanelInteractivity(false);

        // The files whose upload failed stay listed and are named here, so they can be sent again;
        // the panel closes only when every file was uploaded.
        uploadPDFSText.text = failed.Count == 0 ? "UPLOAD CALIBRATIONS" : "FAILURE: " + string.Join(", ", failed.Select(f => f.path));
        // Except compares rows by reference, so only the rows in failed survive; the rest are
        // destroyed.
        createdAttachments.Except(failed).ToList().ForEach(a => Destroy(a.gameObject));
        createdAttachments = failed;
        canvasGroup.interactable = true;
        QueryListContents();
        Constants.InstrumentCalibrationsUpdated.Invoke();
        Constants.onSave.Invoke();
        if (failed.Count == 0)
        {
            Constants.instance.contextOptions.contextTarget.ContextSelect(ContextOptions.ContextOption.CloseWindow);
        }
    }
    private void GeneratePDFAttachmentLinks(List<string> filePaths)
    {
        foreach (string p in filePaths)
        {
            AttachedPDFDetail attach = Instantiate(attachedPDFDetail, buildPoint);
            DateTime date = ParserPDF.FindDateTimeInText(p, true);
           
            attach.Set(p, date);
            // Each foreach iteration has its own attach variable, so every button's lambda acts on
            // its own row.
            attach.button.onClick.AddListener(() => {
                OnPDFClicked(attach);
                }
            );
            attach.removeEntry.onClick.AddListener(() => {
                OnPDFRemove(attach);
                }
             );
            createdAttachments.Add(attach);

            // The first row added while nothing is selected becomes the selection, which gives the
            // date picker a target.
            if(currentlySelectedItem == null)
            {
                OnPDFClicked(attach);
            }
        }
        QueryListContents();
    }

    void ShowExplanation(bool show)
    {
        explanationObject.SetActive(show);
        datePickerObject.SetActive(!show);
    }


    /// <summary>
    /// Clears the previous row's icon, marks this row, shows its date in the picker, and replaces
    /// the explanation with the picker.
    /// </summary>
    void OnPDFClicked(AttachedPDFDetail e)
    {
        if (currentlySelectedItem != null)
        {
            currentlySelectedItem.OnClick(false);
        }
        currentlySelectedItem = e;
        e.OnClick(true);
        datepicker.Content.Selection.SelectOne(e.date);
        ShowExplanation(false);
    }

    void OnPDFRemove(AttachedPDFDetail e)
    {
        createdAttachments.Remove(e);

        if(currentlySelectedItem == e)
        {
            ShowExplanation(true);
        }
        Destroy(e.gameObject);
    }

    void QueryListContents()
    {
        uploadPDFS.gameObject.SetActive(attachmentsReady);
    }
    void Query()
    {
        Debug.Log(datepicker.Content.DisplayDate.ToShortDateString());
        Debug.Log(datepicker.Content.StartDate.ToShortDateString());
        Debug.Log(datepicker.Content.Selection.GetItem(0));
    }
    void OnDateUpdated()
    {
        // Copies the picker's single selected date into the selected row and refreshes its label;
        // this needs a row to be selected.
        currentlySelectedItem.date = datepicker.Content.Selection.GetItem(0);
        Debug.Log("Datepicker date" + datepicker.Content.DisplayDate.ToShortDateString());
        currentlySelectedItem.UpdateDate();
        Debug.Log("Date set on currently selected item " + currentlySelectedItem.date.ToShortDateString());
    }
}

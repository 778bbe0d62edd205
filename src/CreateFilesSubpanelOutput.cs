/*
 * Shows a modal progress overlay for report generation. CommenceReports blocks the rest of the UI,
 * disables Continue and shows the overlay. The UpdateProgress methods add lines to the detail log.
 * ConcludeReports or CancelReport unblocks the UI and enables Continue, which hides the overlay.
 * The canvas groups in the list stay usable while generation runs because ignoreParentGroups is
 * set while the overlay is shown.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CreateFilesSubpanelOutput : MonoBehaviour
{
    [SerializeField] CreateFilesSubpanel filesSubpanel;
    [SerializeField] CanvasGroup canvasGroup;
    [SerializeField] private System.Collections.Generic.List<CanvasGroup> canvasGroupsToBeInteractableDuring;
    [SerializeField] private TMP_Text reportProgress;
    [SerializeField] private TMP_Text detail;
    [SerializeField] private Button continueButton;
    [SerializeField] private Button forceCancellation;
    [SerializeField] Button openTargetDirectoryButton;
    
    void Start()
    {
        continueButton.onClick.AddListener(Hide);
        openTargetDirectoryButton.onClick.AddListener(filesSubpanel.OpenTargetDirectory);
        forceCancellation.onClick.AddListener(CancelReport);
    }

    public void CommenceReports(int total)
    {
        Util.BlockPanelInteractivity(true);
        reportProgress.text = $"Creating Reports: <b>0/{total}</b>";
        SetInteractable(false);
        
        detail.text = "Report Creation Started";
        forceCancellation.gameObject.SetActive(true);
        Show();
    }

    /// <summary>
    /// Stops the coroutine through the subpanel but leaves the overlay visible with Continue
    /// enabled, so the user can still read the log.
    /// </summary>
    public void CancelReport()
    {
        filesSubpanel.CancelReport();
        
        detail.text += "\n";
        detail.text += "Report Creation Cancelled By User";
        Util.BlockPanelInteractivity(false);
        SetInteractable(true);
        forceCancellation.gameObject.SetActive(false);
        
    }

    public void ConcludeReports(int total)
    {
        Util.BlockPanelInteractivity(false);

        reportProgress.text = $"Creating Reports: <b>{total}/{total}</b>";
        SetInteractable(true);
        forceCancellation.gameObject.SetActive(false);
        detail.text += "\n";
        detail.text += "Report Creation Concluded";
    }

    public void UpdateProgress(int current, int total, InstrumentObject instrument, ICalibrationDataObject calibrationDataObject)
    {
        reportProgress.text = $"Creating Reports: <b>{current}/{total}</b>";
        string detailText = "Processing: " + instrument.siteIdentifier + " - " + instrument.tagIdentifier + " | Date: " + Util.ToLocalDate(calibrationDataObject.Date);
        
        // Adds a line break only when text is already there, so the log never starts with an empty
        // line.
        if (!string.IsNullOrEmpty(detail.text)) 
            detail.text += "\n";
        detail.text += detailText;
    }

    public void UpdateProgress(string progressNote)
    {
        detail.text += "\n";
        detail.text += progressNote;
    }


    public void SetInteractable(bool interactable)
    {
        continueButton.interactable = interactable;
    }

    public void Show()
    {
        Util.EnableCanvasGroup(canvasGroup, true);
        foreach (var c in canvasGroupsToBeInteractableDuring)
        {
            Util.EnableCanvasGroup(c, true);
            // Setting ignoreParentGroups lets these groups stay interactable while a parent group
            // blocks input.
            c.ignoreParentGroups = true;
        }

        gameObject.SetActive(true);
    }
    
    public void Hide()
    {
        gameObject.SetActive(false);
        Debug.Log("Hide pressed");
        Util.EnableCanvasGroup(canvasGroup, false);
        foreach (var c in canvasGroupsToBeInteractableDuring)
        {
            Util.EnableCanvasGroup(c, true);
            // Clearing ignoreParentGroups makes these groups follow their parent groups again.
            c.ignoreParentGroups = false;
        }

    }
}

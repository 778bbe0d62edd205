/*
 * Rebuilds a list of calibration rows for one instrument, instantiating a copy of the
 * calibrationSets prefab under buildPoint for each activity that passes the selected view filter.
 * UpdateExistingData clears the list and walks the instrument's performed activities three times.
 * The first pass handles checksheets and calibrations, recording each row in
 * uiCalibrationsByObjectID by ID. The second handles PDF records, which attach to a recorded row
 * or get a row of their own, and the third handles jobs not yet uploaded, which are shown only in
 * the all view. The order matters, since the later passes find their rows only through the
 * dictionary filled by the first. Initalize wires the rebuild to view changes, UI refreshes,
 * calibration and domain updates and instrument jumps.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Serialization;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Collections;
using MongoDB.Bson;

/// <summary>
/// opens more historically focussed view of calibrations using existing UIActionMenuCalibration and UIActionMenuCheckheetItem views
/// </summary>
public class UIActionMenuPreviousCalibrations : MonoBehaviour
{
    // the object this view was instantiated for
    public InstrumentObject selectedInstrument;

    // uiCalibration base object to populate to display
    [SerializeField] UIActionMenuCalibration calibrationSets;

    // canvas group (transform parent) to hold instantiated prefabs
    [SerializeField] GameObject buildPoint;

    // the object to disable/enable if no calibration data is present
    [SerializeField] CanvasGroup noCalibrations;

    // view selector
    [SerializeField] UIActionMenuPreviousCalibrationsViewSelect viewSelect;

    // dictionary to map ObjectId to uiCalibration
    private Dictionary<ObjectId, UIActionMenuCalibration> uiCalibrationsByObjectID;

    /// <summary>
    /// Gates most of the diagnostic logging; a few logs, such as the per-activity date and the job
    /// status line, print regardless of it.
    /// </summary>
    private bool enableDetailedLogs = true;  // toggles detailed logging

    #region Initialisation

    /// <summary>
    /// The handlers are attached only here, so this must run before the view is used; each call
    /// adds another full set of subscriptions, so calling it twice makes every event rebuild the
    /// list twice.
    /// </summary>
    public void Initalize()
    {
        // toggle and refresh on type select
        viewSelect.OnViewUpdated += ViewUpdate;

        // Hidden at start; UpdateExistingData shows it again whenever a rebuild leaves buildPoint
        // with no children.
        Util.EnableCanvasGroup(noCalibrations, false);

        // A general UI refresh and a change to an instrument's calibrations share one handler.
        Constants.onUIRefresh += CallbackLogic;
        Constants.InstrumentCalibrationsUpdated += CallbackLogic;
        // Domain changes lead to a rebuild only for the asset and asset-inspect positions.
        SystemState.OnDomainUpdated += OnDomainUpdated;
        // A null instrument is ignored here, as in OnDomainUpdated.
        SystemState.JumpToInstrumentObject += (instrument) => { if(instrument != null) { UpdateExistingData(instrument); } };

        // Rebuilds for whichever instrument InspecRealm reports as selected, not for
        // selectedInstrument, and does nothing when none is selected.
        void CallbackLogic()
        {
            InstrumentObject popoverInstrument = InspecRealm.instance.GetSelectedInstrument();
            if (popoverInstrument != null)
            {
                UpdateExistingData(popoverInstrument);
            }
        }
    }

    /// <summary>
    /// The new view arrives in v but is not used; the passes read viewSelect.viewSelect instead.
    /// They see the new value only if the selector's own handler, subscribed in its Awake, has
    /// already run for this event.
    /// </summary>
    private void ViewUpdate(UIActionMenuPreviousCalibrationsViewSelect.ViewSelect v)
    {
        UpdateExistingData(selectedInstrument); // rebuild and refresh on view click event
    }

    void OnDomainUpdated(string identifier, SystemState.Position position)
    {
        if (position == SystemState.Position.Asset || position == SystemState.Position.AssetInspect)
        {
            InstrumentObject i = InspecRealm.instance.GetSelectedInstrument();
            if (i != null)
            {
                UpdateExistingData(i);
            }
        }
    }


    /// <summary>
    /// Rebuilds everything from scratch for i. The dictionary is replaced, not cleared, so no row
    /// from a previous instrument or view can be matched by the later passes. i is dereferenced for
    /// AllPerformedActivities, which is why the event handlers check it for null first.
    /// </summary>
    public void UpdateExistingData(InstrumentObject i)
    {
        selectedInstrument = i;

        // Removes the rows of the previous build before the three passes add new ones.
        Util.DestroyChildren(buildPoint, false);

        // Initialize the dictionary
        uiCalibrationsByObjectID = new Dictionary<ObjectId, UIActionMenuCalibration>();

        // Handle checksheets and calibrations first
        foreach (IDataObject activity in i.AllPerformedActivities)
        {
            Debug.Log(Util.ToLocalDate(activity.Date) + "  " + activity.isDeleted);
            // First pass: only checksheet and calibration records create rows here, and each row
            // is keyed by its record's ID for the later passes.
            HandleChecksheetsAndCalibrations(activity, i);
        }

        if (enableDetailedLogs)
        {
            Debug.Log("Contents of uiCalibrationsByObjectID after HandleChecksheetsAndCalibrations:");
            foreach (var kvp in uiCalibrationsByObjectID)
            {
                Debug.Log(string.Format("Key (ObjectId): {0}, Value (UIActionMenuCalibration): {1}",
                    kvp.Key, kvp.Value));
            }
        }

        // Handle PDF activities
        foreach (IDataObject activity in i.AllPerformedActivities)
        {
            // Runs only after the first pass has finished, so a PDF bound to a calibration listed
            // later in AllPerformedActivities still finds its row.
            HandlePDFActivities(activity, i);
        }

        // then handle jobs
        foreach (IDataObject activity in i.AllPerformedActivities)
        {
            // Jobs can match rows from the first pass, but not PDF-only rows from the second,
            // because those are never added to the dictionary.
            HandlePDFJobs(activity, i);
        }

        // Shows the empty-state group only when no row was built; for example, an instrument with
        // only uploaded jobs ends with zero children in the all view.
        Util.EnableCanvasGroup(noCalibrations, buildPoint.transform.childCount == 0);
        // Unity cannot start a coroutine on an inactive GameObject, so the delayed re-check is
        // skipped while the view is hidden.
        if (this.gameObject.activeSelf)
            StartCoroutine(Framedelay());
    }

    // re-checks for displayed calibrations at the end of the frame
    IEnumerator Framedelay()
    {
        // Waiting until the end of the frame lets the child count settle. If the old rows were
        // removed with Destroy, Unity removes them only at the end of the frame, so a count taken
        // straight after clearing could still include them.
        yield return new WaitForEndOfFrame();
        Util.EnableCanvasGroup(noCalibrations, buildPoint.transform.childCount == 0);
    }

    /// <summary>
    /// PDF and job records are left for their own passes; any other activity becomes a row only if
    /// one of the two view checks accepts it.
    /// </summary>
    private void HandleChecksheetsAndCalibrations(IDataObject activity, InstrumentObject i)
    {
        // skip PDF activities - handled later
        if (activity is PDFCalibrationDataObject || activity is JobPDFObject)
        {
            return;
        }

        // Combined checks for checksheets and calibrations
        bool shouldProcessChecksheet = ShouldProcessChecksheet(activity);
        bool shouldProcessCalibration = ShouldProcessCalibration(activity);
        if (enableDetailedLogs)
        {
            Debug.Log(string.Format("Processing activity: {0}, ShouldProcessChecksheet={1}, ShouldProcessCalibration={2}",
                activity.GetType(), shouldProcessChecksheet, shouldProcessCalibration));
        }

        // For example, a calibration record in the checksheetsOnly view fails
        // ShouldProcessCalibration and is skipped unless it is also one of the three checksheet
        // types.
        if (shouldProcessChecksheet || shouldProcessCalibration)
        {
            ProcessActivity(activity, i);
        }
        else
        {
            if (enableDetailedLogs)
            {
                Debug.Log("Activity not processed");
            }
        }
    }

    /// <summary>
    /// Adds jobs only in the all view, and only while their status is not exactly "Uploaded"; the
    /// string comparison is case-sensitive.
    /// </summary>
    void HandlePDFJobs(IDataObject activity, InstrumentObject i)
    {
        // pending jobs are shown in the total view
        if (activity is JobPDFObject jobActivity)
        {
            Debug.Log("Job ID " + jobActivity.linkingID + " " + jobActivity.status);


            // only when the select view is for all
            if (viewSelect.viewSelect == UIActionMenuPreviousCalibrationsViewSelect.ViewSelect.all)
            {
                // only jobs that are not yet uploaded are displayed

                if (jobActivity.status == "Uploaded")
                {
                    Debug.Log("not adding completed job...");
                    return;
                }

                // if the job already exists ... then update it with new data otherwise we create a new on...
                UIActionMenuCalibration uiCalibration = MapToCalibration(jobActivity);
                if (uiCalibration != null)
                {
                    uiCalibration.Set(jobActivity);
                }
                else
                {
                    // An unmatched job gets its own row through ProcessActivity, whose switch
                    // fills it using the first case that the job's type satisfies.
                    ProcessActivity(activity, i);
                }
            }
        }



    }

    /// <summary>
    /// Creates one row under buildPoint and fills it by the first matching case, so a type
    /// implementing both interfaces is set as a checksheet. Dictionary.Add throws if the ID is
    /// already present, as with two activities sharing an ID, and that ends the rebuild partway.
    /// </summary>
    private void ProcessActivity(IDataObject activity, InstrumentObject i)
    {
        UIActionMenuCalibration uiCalibration = Instantiate(calibrationSets, buildPoint.transform);

        switch (activity)
        {
            case ICheckSheetCommonObject commonObj:
                uiCalibration.Set(i, commonObj);
                uiCalibrationsByObjectID.Add(commonObj.ID, uiCalibration);

                if (enableDetailedLogs)
                {
                    Debug.Log($"Added ChecksheetCommonObject to uiCalibrationsByObjectID: ID={commonObj.ID} {commonObj.linkingID}");
                }
                break;

            case ICalibrationDataObject calibrationDataObject:
                uiCalibration.Set(i, calibrationDataObject);
                uiCalibrationsByObjectID.Add(calibrationDataObject.ID, uiCalibration);

                if (enableDetailedLogs)
                {
                    Debug.Log(string.Format("Added CalibrationDataObject to uiCalibrationsByObjectID: ID={0}",
                        calibrationDataObject.ID));
                }
                break;
            case JobPDFObject jobPDFObject:

                uiCalibration.Set(i, jobPDFObject);
                uiCalibrationsByObjectID.Add(jobPDFObject.ID, uiCalibration);

                if (enableDetailedLogs)
                {
                    Debug.Log("Added JobPDFObject to uiCalibrationsByObjectID: ID=" + jobPDFObject.ID + " " + jobPDFObject.linkingID + " " + jobPDFObject.status);
                    Debug.LogError("TODO, continue this... this is a case when a job exists for a calibration that isn't recorded - would be a strange case.");
                }
                break;

            default:
                if (enableDetailedLogs)
                {
                    Debug.LogWarning(string.Format("Unhandled activity type in ProcessActivity: {0}", activity.GetType()));
                }
                break;
        }
    }

    /// <summary>
    /// Attaches a PDF to the row of the calibration or checksheet it belongs to, so that one row
    /// shows both. Otherwise the PDF gets its own row, which is not added to
    /// uiCalibrationsByObjectID.
    /// </summary>
    private void HandlePDFActivities(IDataObject activity, InstrumentObject i)
    {
        if (!(activity is PDFCalibrationDataObject pdfDataObject))
        {
            return;
        }

        if (enableDetailedLogs)
        {
            Debug.Log(string.Format("Processing PDFCalibrationDataObject: ID={0}, boundCalibration={1}, linkingID={2}, PDFValueType={3}",
                pdfDataObject.ID, pdfDataObject.boundCalibration, pdfDataObject.linkingID, pdfDataObject.PDFValueType));
        }

        // Passes in the all view, or when PDFValueType matches the filtered view; a Checksheet PDF
        // in the calibrationsOnly view, for example, fails all three conditions and is skipped.
        if (viewSelect.viewSelect == UIActionMenuPreviousCalibrationsViewSelect.ViewSelect.all ||
           (pdfDataObject.PDFValueType == PDFCalibrationDataObject.PDFType.Calibration && viewSelect.viewSelect == UIActionMenuPreviousCalibrationsViewSelect.ViewSelect.calibrationsOnly) ||
           (pdfDataObject.PDFValueType == PDFCalibrationDataObject.PDFType.Checksheet && viewSelect.viewSelect == UIActionMenuPreviousCalibrationsViewSelect.ViewSelect.checksheetsOnly))
        {
            UIActionMenuCalibration existingCalibration = MapToCalibration(activity);
            if (existingCalibration != null)
            {
                if (enableDetailedLogs)
                {
                    Debug.Log("Existing calibration found, setting PDF");
                }
                existingCalibration.Set(pdfDataObject);
            }
            else
            {
                if (enableDetailedLogs)
                {
                    Debug.Log("No existing calibration found, creating new UIActionMenuCalibration");
                }
                // Instantiate a new UIActionMenuCalibration if none found
                UIActionMenuCalibration uiCalibration = Instantiate(calibrationSets, buildPoint.transform);
                uiCalibration.Set(i, pdfDataObject);
            }
        }
    }

    /// <summary>
    /// Returns an existing row for a PDF or job, or null. It searches only rows recorded in
    /// uiCalibrationsByObjectID, so it gives matches only after the first pass.
    /// </summary>
    private UIActionMenuCalibration MapToCalibration(IDataObject activity)
    {
        if (enableDetailedLogs)
        {
            Debug.Log(string.Format("Attempting to map activity of type {0}", activity.GetType()));
        }

        switch (activity)
        {
            case PDFCalibrationDataObject pdfDataObject:
                if (enableDetailedLogs)
                {
                    Debug.Log(string.Format("PDFCalibrationDataObject Details: ID={0}, boundCalibration={1}, linkingID={2}, PDFValueType={3}",
                    pdfDataObject.ID, pdfDataObject.boundCalibration, pdfDataObject.linkingID, pdfDataObject.PDFValueType));
                }

                // 1. match with object if direct target and if found then return it
                if (pdfDataObject.boundCalibration != ObjectId.Empty)
                {
                    if (enableDetailedLogs)
                    {
                        Debug.Log(string.Format("Attempting to match by boundCalibration ID: {0}", pdfDataObject.boundCalibration));
                    }

                    // A bound ID that is missing from the dictionary, for instance because the
                    // current view filtered out its calibration, falls through to the linkingID
                    // match instead of ending the search.
                    if (uiCalibrationsByObjectID.TryGetValue(pdfDataObject.boundCalibration, out UIActionMenuCalibration uiCalibrationByObjectID))
                    {
                        if (enableDetailedLogs)
                        {
                            Debug.Log("Match found in uiCalibrationsByObjectID using boundCalibration ID");
                        }
                        return uiCalibrationByObjectID;
                    }
                    else
                    {
                        if (enableDetailedLogs)
                        {
                            Debug.Log("No match found using boundCalibration ID");
                        }
                    }
                }

                // 2. match with check sheet common objects using the linking id
                if (!string.IsNullOrEmpty(pdfDataObject.linkingID))
                {
                    if (enableDetailedLogs)
                    {
                        Debug.Log("Attempting to match by linkingID: " + pdfDataObject.linkingID);
                    }

                    // The null-conditional makes rows without a checkSheetCommonObject yield null,
                    // which never equals the non-empty linkingID. When several rows share a
                    // linkingID, the first one enumerated wins.
                    UIActionMenuCalibration cali = uiCalibrationsByObjectID.Values.FirstOrDefault(cali => cali.checkSheetCommonObject?.linkingID == pdfDataObject.linkingID);



                    // Unity's Object-to-bool conversion is false for a null or destroyed row.
                    if (cali)
                    {
                        if (enableDetailedLogs)
                        {
                            Debug.Log("Match found in uiCalibrationsByObjectID using linkingID");
                        }
                        return cali;
                    }
                    else
                    {
                        if (enableDetailedLogs)
                        {
                            Debug.Log("No match found using linkingID");
                        }
                    }
                }


                break;

            case JobPDFObject jobPDFObject:


                if (enableDetailedLogs)
                {
                    Debug.Log(string.Format("JobPDFObject Details: ID={0}, calibrationID={1}", jobPDFObject.ID, jobPDFObject.calibrationID));
                }

                // A job with an empty calibrationID is never matched, even if its linkingID would
                // match, so HandlePDFJobs gives it a separate row.
                if (jobPDFObject.calibrationID != ObjectId.Empty)
                {
                    if (enableDetailedLogs)
                    {
                        Debug.Log(string.Format("Attempting to match by calibrationID: {0}", jobPDFObject.calibrationID));
                    }

                    // For jobs a linkingID match is tried before the calibrationID lookup, even
                    // though calibrationID being non-empty is what gates this block. A job without a
                    // linkingID goes straight to the lookup.
                    var matchingCalibration = string.IsNullOrEmpty(jobPDFObject.linkingID) ? null : uiCalibrationsByObjectID.Values.FirstOrDefault(cali => cali.checkSheetCommonObject?.linkingID == jobPDFObject.linkingID);

                    if (matchingCalibration)
                    {
                        return matchingCalibration;
                    }
                    else if (uiCalibrationsByObjectID.TryGetValue(jobPDFObject.calibrationID, out UIActionMenuCalibration uiCalibrationByObjectID))
                    {
                        if (enableDetailedLogs)
                        {
                            Debug.Log("Match found in uiCalibrationsByObjectID using calibrationID");
                        }
                        return uiCalibrationByObjectID;
                    }
                    else
                    {
                        if (enableDetailedLogs)
                        {
                            Debug.Log("No match found using calibrationID");
                        }
                    }
                }
                break;

            default:
                if (enableDetailedLogs)
                {
                    Debug.LogWarning(string.Format("Unhandled activity type in mapping: {0}", activity.GetType()));
                }
                break;
        }

        // Reached by every path that found nothing, including unmatched PDFs and jobs and
        // unsupported types.
        if (enableDetailedLogs)
        {
            Debug.Log("No matching calibration found for activity");
        }
        return null; // No matching calibration found
    }

    #endregion
    #region utils

    /// <summary>
    /// Accepts only the three concrete checksheet types, and only in the all or checksheetsOnly
    /// view.
    /// </summary>
    private bool ShouldProcessChecksheet(IDataObject activity)
    {

        bool result = false;
        if ((activity is CheckSheetHazardousArea || activity is CheckSheetLoop || activity is CheckSheetWindowPair))
        {
            if (viewSelect.viewSelect == UIActionMenuPreviousCalibrationsViewSelect.ViewSelect.all ||
                viewSelect.viewSelect == UIActionMenuPreviousCalibrationsViewSelect.ViewSelect.checksheetsOnly)
            {

                result = true;
            }
        }
        if (enableDetailedLogs)
        {
            Debug.Log($"ShouldProcessChecksheet: {result} for activity {activity.GetType()}");
        }
        return result;
    }

    /// <summary>
    /// Accepts any ICalibrationDataObject in the all or calibrationsOnly view.
    /// </summary>
    private bool ShouldProcessCalibration(IDataObject activity)
    {
        bool result = false;
        if ((activity is ICalibrationDataObject &&
            (viewSelect.viewSelect == UIActionMenuPreviousCalibrationsViewSelect.ViewSelect.all ||
            viewSelect.viewSelect == UIActionMenuPreviousCalibrationsViewSelect.ViewSelect.calibrationsOnly)))
        {
            result = true;
        }
        if (enableDetailedLogs)
        {
            Debug.Log($"ShouldProcessCalibration: {result} for activity {activity.GetType()}");
        }
        return result;
    }



    #endregion
}

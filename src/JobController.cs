using Realms;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using UnityEngine;
using MongoDB.Bson;
using System.Reflection;
using Amazon.S3.Model;
using Amazon.S3;
using Amazon.CognitoIdentity;
using Amazon;
using static TMPro.TMP_Dropdown;
using TMPro;  


public partial class JobController : MonoBehaviour
{
    private IDisposable subscriptionToken;

    private List<System.Type> calibrationTypes;
    private List<System.Type> checkSheetTypes;
    private IRealmCollection<JobPDFObject> jobCollection;
    // Singleton instance for easy access across the application
    public static JobController instance { get; private set; }

    // Reference to the singleton Realm instance
    public Realm realm => InspecRealm.instance.CurrentRealm;

    // Start method to initialize the JobController and subscribe to job changes
    void Start()
    {
        if (instance == null)
        {
            instance = this; // Assign singleton instance
            // Only the first instance hooks the login event, so job notifications are registered
            // once per run.
            Constants.onLogin += SubscribeToJobChanges; // Subscribe to login event
        }
        else
        {
            Destroy(gameObject); // Destroy duplicate instances
        }
         // This still runs on a duplicate, because Destroy takes effect at the end of the frame
         // and does not stop the method.
         InitializeCalibrationTypes();
    }



/// <summary>
/// Scans every loaded assembly once at start, so a type loaded later is missing from both lists.
/// </summary>
private void InitializeCalibrationTypes()
    {
        // Find all types that inherit from ICalibrationDataObject
        calibrationTypes = new List<System.Type>();
        System.Type calibrationInterfaceType = typeof(ICalibrationDataObject);

        // Get all types from loaded assemblies and filter by ICalibrationDataObject
        var derivedTypes = AppDomain.CurrentDomain.GetAssemblies()
            .SelectMany(assembly => assembly.GetTypes())
            .Where(type => calibrationInterfaceType.IsAssignableFrom(type) && !type.IsInterface);

        calibrationTypes.AddRange(derivedTypes);


        checkSheetTypes = new List<System.Type>();
        System.Type checkSheetInterfaceType = typeof(ICheckSheetCommonObject);

        // Get all types from loaded assemblies and filter by ICheckSheetCommonObject
        var checkSheetDerivedTypes = AppDomain.CurrentDomain.GetAssemblies()
            .SelectMany(assembly => assembly.GetTypes())
            .Where(type => checkSheetInterfaceType.IsAssignableFrom(type) && !type.IsInterface);

        checkSheetTypes.AddRange(checkSheetDerivedTypes);

    }



    // Subscribe to changes in the Realm's jobs collection
    private void SubscribeToJobChanges()
    {
        // A later sign-in replaces the subscriptions of the one before.
        subscriptionToken?.Dispose();
        if (jobCollection != null) jobCollection.CollectionChanged -= HandleCollectionChanged;
        jobCollection = realm.All<JobPDFObject>().AsRealmCollection();
        jobCollection.CollectionChanged += HandleCollectionChanged;

        // Listen for changes to the jobs collection
        subscriptionToken = realm.All<JobPDFObject>()
            .SubscribeForNotifications((sender, changes) =>
            {
                // A null change set is the first callback after subscribing, which carries the
                // initial results, so no job is processed from it.
                if (changes == null)
                {
                    Debug.Log("Initial data loaded.");
                    return;
                }

                // Raised for every change set after the initial one, including deletes and inserts
                // that touch no job.
                Constants.InstrumentCalibrationsUpdated.Invoke();

                // Handle deleted jobs
                foreach (var deletedIndex in changes.DeletedIndices)
                {
                    Debug.Log($"Job deleted at index: {deletedIndex}");
                }

                // Handle inserted jobs
                foreach (var insertedIndex in changes.InsertedIndices)
                {
                    Debug.Log($"New job added at index: {insertedIndex}");
                }

                // Handle modified jobs
                foreach (var modifiedIndex in changes.NewModifiedIndices)
                {
                    Debug.Log($"The job was modified at index: {modifiedIndex}");
                    // The index comes from the same query as jobCollection, so it lines up only
                    // while both see the same ordering of results.
                    var job = jobCollection.ElementAtOrDefault(modifiedIndex);

                    if (job != null)
                    {
                        // Log specific changes to the job object
                        if (!string.IsNullOrEmpty(job.assignedTo))
                        {
                            Debug.Log($"Job ID: {job.ID} has been assigned to Computer ID: {job.assignedTo}");
                        }
                        else
                        {
                            Debug.Log($"Job ID: {job.ID} has been unassigned.");
                        }

                        Debug.Log("!"+job.status);
                        // The order matters here: the assignee check comes before the status
                        // check, and every other modification, including ones on the creator's
                        // computer, falls through to the status handler.
                        if(Util.GetComputerID() == job.assignedTo && job.status == "In Progress")
                        {
                            Process(job);
                        }else{
                            HandleJobStatusUpdate(job);
                        }
                    }
                    else
                    {
                        Debug.LogError($"No job found at modified index: {modifiedIndex}");
                    }
                }

                // Handle collection clearance (if all jobs are removed)
                if (changes.IsCleared)
                {
                    Debug.Log("All jobs have been cleared.");
                }
            });

        // Jobs left waiting while no computer that can make PDFs was signed in are claimed as
        // inserted ones are.
        foreach (JobPDFObject waitingJob in jobCollection.ToList())
        {
            InspecRealm.instance.AttemptToClaimJob(waitingJob);
        }
    }
    private void HandleJobStatusUpdate(JobPDFObject job)
    {
        Debug.Log($"Job ID: {job.ID} has been updated. New status: {job.status}");

        // If the job status is "Uploaded", search for the associated PDFCalibrationDataObject
        if (job.status == "Uploaded")
        {
            // Find the bound PDFCalibrationDataObject based on the job's calibration ID
            var pdfCalibration = realm.All<PDFCalibrationDataObject>()
                .FirstOrDefault(p => p.boundCalibration == job.calibrationID);

            if (pdfCalibration != null)
            {
                var localPath = pdfCalibration.localAndS3Path;
                Debug.Log($"PDF uploaded to S3 at path: {localPath}");
            }
            else
            {
                Debug.LogError($"Could not find PDFCalibrationDataObject for job with Calibration ID: {job.calibrationID}");
            }
        }

        // Check if the current computer is the one that created the job
        if (job.createdBy == Util.GetComputerID())
        {
            Debug.Log($"[Creator Notification] Job ID: {job.ID} created by this computer has been updated. New status: {job.status}. Assignee: {job.assignedTo}");
            Constants.onUIRefresh.Invoke();
        }
    }

    /// <summary>
    /// Runs only on the computer named in assignedTo once the job reads "In Progress"; the early
    /// return keeps one computer from generating the same job twice.
    /// </summary>
    private async void Process(JobPDFObject job)
    {
        var realm = InspecRealm.instance.CurrentRealm;

        // Waits for pending server changes first, so the status seen after this is as fresh as
        // sync allows before claiming.
        await realm.SyncSession.WaitForDownloadAsync();
        // The job may have been deleted by another computer meanwhile.
        if (!job.IsValid)
        {
            return;
        }
        // jobsToProcess lives only in memory, so it guards against repeat notifications within
        // this session only and is cleared on restart.
        if (jobsToProcess.Contains(job.ID))
        {
            Debug.Log("Job already picked up");
            return;
        }
        else
        {
            jobsToProcess.Add(job.ID);
        }

        //Claim it, otherwise other computer will pick it up 

        realm.Write(() =>
        {
            // Moving the status off "In Progress" means later modify notifications for this job no
            // longer match the Process branch, so they go to HandleJobStatusUpdate.
            job.status = "Assigned";
        });

        var dataQuery = InspecRealm.instance.CurrentRealm.All<CheckSheetWindowPair>()
    .Where(j => j.ID == job.calibrationID);
        Debug.Log($"Trying to find a job - type + id {job.calibrationType} {job.calibrationID} {dataQuery.Count()}");

        // FindDataObject receives the job itself, so a calibration and a check sheet are looked up
        // from the same job fields.
        var dataObject = FindDataObject(job);
        // Handle calibration or check sheet generation
        if (dataObject != null)
        {
            if (dataObject is ICalibrationDataObject calibrationData)
            {
                // Generate PDF for calibration
                Constants.instance.pdfCreator.CreatePDF(calibrationData, job.instrument, job.signature, null, true, null, false, new JobStatusUpdater(job.ID));
            }
            else if (dataObject is ICheckSheetCommonObject checkSheetData)
            {
                // Generate PDF for check sheet
                Constants.instance.pdfCreator.CreatePDF(checkSheetData, job.instrument, job.signature, false, new JobStatusUpdater(job.ID));
            }
            else
            {
                Debug.LogError("Unknown data object type.");
            }
        }
        else
        {
            Debug.LogError($"Could not find data object with ID: {job.calibrationID}");
        }
    }

    // Handle changes in the collection of jobs
    void HandleCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        Debug.LogError("JOB COLLECTION CHANGED"+e.Action);
        // Check for NotifyCollectionChangedAction.Add
        if (e.Action == NotifyCollectionChangedAction.Add)
        {
            foreach (var newItem in e.NewItems)
            {
                JobPDFObject newJobPDF = newItem as JobPDFObject;
                if (newJobPDF != null)
                {
                    Debug.Log($"New job added with ID: {newJobPDF.ID}");
                    // Every computer that sees the insert tries to claim the job, so which
                    // computer wins is decided inside AttemptToClaimJob.
                    InspecRealm.instance.AttemptToClaimJob(newJobPDF);
                }
            }
        }
        // Check for NotifyCollectionChangedAction.Replace (e.g., when assignedTo changes)
        else if (e.Action == NotifyCollectionChangedAction.Replace)
        {
            foreach (var newItem in e.NewItems)
            {
                JobPDFObject updatedJobPDF = newItem as JobPDFObject;
                if (updatedJobPDF != null && !string.IsNullOrEmpty(updatedJobPDF.assignedTo))
                {
                    Debug.Log($"Job ID: {updatedJobPDF.ID} has been assigned to Computer ID: {updatedJobPDF.assignedTo}");
                }
            }
        }
        else
        {
            Debug.Log($"Unhandled collection change action: {e.Action}");
        }
    }


    #region Debug_Functions

    public async void CreateJob(IDataObject calibration, InstrumentObject instrument, byte[] signature)
    {
        var realm = InspecRealm.instance.CurrentRealm;
        // Pushing local changes before the write keeps the calibration record on the server ahead
        // of the job that refers to it.
        await realm.SyncSession.WaitForUploadAsync();

        Debug.Log("incoming calibration linking id was " + calibration.linkingID);
        // Persist data in the local Realm
        realm.Write(() =>
        {
            if (string.IsNullOrEmpty(calibration.linkingID))
            {
                
                // A new six-character link is made only when none exists; an existing linkingID is
                // never overwritten.
                calibration.linkingID = Util.GetRandomCharacters(6);
                if (calibration is RealmObject realmCalibration)
                {
                    // The true argument lets Add update an object whose primary key already exists
                    // instead of throwing.
                    realm.Add(realmCalibration, true);
                }
                else
                {
                    throw new InvalidOperationException("Calibration object must inherit from RealmObject.");
                }

            }
            else if (calibration is RealmObject { IsManaged: false } copy)
            {
                // A signed check sheet comes as an unstored copy; stored, the taker can find it.
                realm.Add(copy, true);
            }
            // Status starts as "Pending" and the job has no assignee until another computer claims
            // it.
            var job = new JobPDFObject
            {
                linkingID = calibration.linkingID,
                calibrationID = calibration.ID,
                calibrationType = calibration.GetType().Name,  // Store the concrete type of calibration
                instrument = instrument,
                signature = signature,
                Date = DateTimeOffset.Now,
                status = "Pending",  // Set status as pending until processed by UI
                createdBy = Util.GetComputerID() // Assign the current computer ID
            };

            realm.Add(job);
            // The instrument must already be managed by this realm for this add to sit inside the
            // same write.
            instrument.pdfJobs.Add(job);  // Add job to instrument's job list
        });
    }


    public void LogAllJobs()
    {
        var realm = InspecRealm.instance.CurrentRealm; // Get the singleton Realm instance
    }

    private void LogJobDetails(JobPDFObject job)
    {
        Debug.Log($"Job ID: {job.ID}");
        Debug.Log("Status: " + job.status);
        Debug.Log("Assigned To: " + job.assignedTo);
        Debug.Log($"Created At: {job.Date}");
        Debug.Log($"Completed At: {job.completedAt}");
    }
    // Method to delete all jobs
    public void DeleteAllJobs()
    {
        realm.Write(() =>
        {
            // Copying to a list first keeps removal from changing the live results while they are
            // being walked.
            var allJobs = realm.All<JobPDFObject>().ToList();

            foreach (var job in allJobs)
            {
                realm.Remove(job);
            }

            Debug.Log("All jobs deleted.");
        });
    }
    // Method to log 10 jobs
    public void LogSetAllJobs()
    {
        var jobs = InspecRealm.instance.CurrentRealm.All<JobPDFObject>(); // Get all jobs

        Debug.Log("Total jobs count "+jobs.Count());
        int count = 0;
        foreach (var job in jobs)
        {
            LogJobDetails(job);
            // The pre-increment stops the loop after exactly ten jobs; with fewer than ten, every
            // job is logged.
            if (++count >= 10)
            {
                break;  // Log only 10 jobs
            }
        }
    }

    #endregion

    private List<ObjectId> jobsToProcess = new();
}

public class JobStatusUpdater
{
    private ObjectId jobID;

    // Constructor to initialize the JobStatusUpdater with the job's ID
    public JobStatusUpdater(ObjectId jobID)
    {
        this.jobID = jobID;
    }

    // Method to update the status of the job
    public void UpdateStatus(string status)
    {
        var realm = InspecRealm.instance.CurrentRealm;
        // Find returns null if the job was removed meanwhile, so the update is quietly skipped.
        var job = realm.Find<JobPDFObject>(jobID);
        if (job != null)
        {
            realm.Write(() =>
            {
                job.status = status;
            });
        }
    }

    // Method to mark the job as completed
    public void MarkCompleted()
    {
        var realm = InspecRealm.instance.CurrentRealm;
        var job = realm.Find<JobPDFObject>(jobID);
        if (job != null)
        {
            realm.Write(() =>
            {
                job.status = "Completed";
                // Status and completion time are set in one write, so other computers never see
                // "Completed" without a time.
                job.completedAt = DateTimeOffset.Now;
            });
        }
    }
}

/*
 * Describes one synced PDF generation request. CreateJob stores it as "Pending", JobController's
 * change handler processes it when its assignedTo matches this computer and its status is "In
 * Progress", and JobStatusUpdater later writes the final status and completedAt.
 */
using System;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using Realms;
using Realms.Sync;

public class JobPDFObject : RealmObject, IDataObject
{
    #region Shared_Variables
    [MapTo("setLink")]
    public string linkingID { get; set; }

    /// <summary>
    /// JobStatusUpdater finds the job again by this key.
    /// </summary>
    [PrimaryKey]
    [MapTo("_id")]
    public ObjectId ID { get; set; } = ObjectId.GenerateNewId();

    /// <summary>
    /// Compared as exact strings, such as "In Progress" and "Uploaded".
    /// </summary>
    [MapTo("status")]
    public string status { get; set; } = "Pending"; // Default status is 'Pending'

    [MapTo("assignedTo")]
    public string assignedTo { get; set; } // Name of the computer claiming this job

    [MapTo("signature")]
    public byte[] signature { get; set; } // Store signature image as binary data

    [MapTo("createdAt")]
    public DateTimeOffset Date { get; set; } = DateTimeOffset.Now;

    [MapTo("completedAt")]
    public DateTimeOffset? completedAt { get; set; }

    /// <summary>
    /// HandleJobStatusUpdate matches this against boundCalibration to find the uploaded PDF record.
    /// </summary>
    [MapTo("calibrationID")]
    public ObjectId calibrationID { get; set; }

    [MapTo("calibrationType")]
    public string calibrationType { get; set; }

    [MapTo("instrument")]
    public InstrumentObject instrument { get; set; }

    [MapTo("createdBy")]
    public string createdBy { get; set; }

    [MapTo("isDeleted")]
    public bool isDeleted { get; set; } = false;

    #endregion

    [Realms.Preserve]
    public JobPDFObject() { }
}

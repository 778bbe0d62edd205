using System;
using MongoDB.Bson;

/// <summary>
/// A stored record that belongs to an instrument: a calibration, a check sheet, a PDF or a job.
/// </summary>
public interface IDataObject
{
    ObjectId ID { get; }

    /// <summary>
    /// Ties the record to the files and PDFs made for it in the same session.
    /// </summary>
    string linkingID { get; set; }

    DateTimeOffset Date { get; }

    /// <summary>
    /// Records are flagged as deleted rather than removed.
    /// </summary>
    bool isDeleted { get; set; }
}

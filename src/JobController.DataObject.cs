using System;

public partial class JobController
{
    /// <summary>
    /// The calibration or check sheet a job was made for, found by the type name and ID it
    /// stores, or null.
    /// </summary>
    private object FindDataObject(JobPDFObject job)
    {
        throw new NotImplementedException();
    }
}

using System.Linq;
using System.Reflection;
using MongoDB.Bson;
using Realms;

public partial class JobController
{
    /// <summary>
    /// The calibration or check sheet a job was made for, found by the type name and ID it
    /// stores, or null.
    /// </summary>
    private object FindDataObject(JobPDFObject job)
    {
        System.Type type = calibrationTypes.Concat(checkSheetTypes).FirstOrDefault(t => t.Name == job.calibrationType);
        if (type == null)
        {
            return null;
        }
        MethodInfo find = typeof(Realm).GetMethod(nameof(Realm.Find), new[] { typeof(ObjectId?) }).MakeGenericMethod(type);
        return find.Invoke(realm, new object[] { job.calibrationID });
    }
}

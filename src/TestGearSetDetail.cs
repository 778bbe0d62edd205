using MongoDB.Bson;
using PropertyChanged;
using Realms;

/// <summary>
/// One item of a client's test gear: display name, serial number and calibration expiry as free
/// text.
/// </summary>
[Preserve(AllMembers = true)]
public class TestGearSetDetail : RealmObject
{
    [PrimaryKey]
    [MapTo("_id")]
    [DoNotNotify]
    public ObjectId ID { get; set; } = ObjectId.GenerateNewId();

    [MapTo("humanReadable")]
    public string humanReadable { get; set; }

    [MapTo("serial")]
    public string serial { get; set; }

    [MapTo("calibrationExpiry")]
    public string calibrationExpiry { get; set; }

    [Preserve]
    public TestGearSetDetail() { }

    public TestGearSetDetail(string humanReadable, string serial, string calibrationExpiry)
    {
        this.humanReadable = humanReadable;
        this.serial = serial;
        this.calibrationExpiry = calibrationExpiry;
    }
}

using MongoDB.Bson;
using PropertyChanged;
using Realms;

/// <summary>
/// One equipment code of a client: the code, its description, the calibration type it takes and
/// the default number of calibration points.
/// </summary>
[Preserve(AllMembers = true)]
public class EquipmentCodeDetailObject : RealmObject
{
    [PrimaryKey]
    [MapTo("_id")]
    [DoNotNotify]
    public ObjectId ID { get; set; } = ObjectId.GenerateNewId();

    [MapTo("equipmentCode")]
    public string equipmentCode { get; set; }

    [MapTo("description")]
    public string description { get; set; }

    /// <summary>
    /// Stored as the CalibrationModesTypes index; read and written through CalibrationTypeEnum.
    /// </summary>
    [MapTo("calibrationType")]
    public int calibrationType { get; set; }

    [MapTo("defaultCalibrationCount")]
    public int defaultCalibrationCount { get; set; } = 5;

    [Ignored]
    public CalibrationModesTypes CalibrationTypeEnum
    {
        get => (CalibrationModesTypes)calibrationType;
        set => calibrationType = (int)value;
    }

    [Preserve]
    public EquipmentCodeDetailObject() { }
}

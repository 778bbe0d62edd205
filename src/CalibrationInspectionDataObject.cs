/*
 * A Realm record that holds seven yes/no answers from a calibration's visual inspection, each
 * stored under the field name given in its MapTo attribute. CalibrationSubObject takes it whole
 * from the test gear selection.
 */
using MongoDB.Bson;
using Realms;

/// <summary>
/// The visual inspection answers recorded with a calibration.
/// </summary>
[Preserve(AllMembers = true)]
public class CalibrationInspectionDataObject : RealmObject
{
    /// <summary>
    /// Each new instance gets a fresh ObjectId as its key, so records made in memory do not share
    /// one.
    /// </summary>
    [PrimaryKey]
    [MapTo("_id")]
    public ObjectId ID { get; set; } = ObjectId.GenerateNewId();

    [MapTo("inspectionPhysicalCondition")]
    public bool inspectionPhysicalCondition { get; set; }

    [MapTo("tagCorrectAndReadable")]
    public bool tagCorrectAndReadable { get; set; }

    [MapTo("inspectionOperationRangeCorrect")]
    public bool inspectionOperationRangeCorrect { get; set; }

    [MapTo("indicatorRangeCorrect")]
    public bool indicatorRangeCorrect { get; set; }

    [MapTo("supplySettingsCorrect")]
    public bool supplySettingsCorrect { get; set; }

    [MapTo("hazardousAreaDossierUpdated")]
    public bool hazardousAreaDossierUpdated { get; set; }

    [MapTo("airElectricalConnectionsOK")]
    public bool airElectricalConnectionsOK { get; set; }

    /// <summary>
    /// Realm builds objects it reads back through this empty constructor.
    /// </summary>
    [Preserve]
    public CalibrationInspectionDataObject() { }
}

using System.Collections.Generic;
using MongoDB.Bson;
using Realms;

/// <summary>
/// The test gear used for one calibration, by display name.
/// </summary>
[Preserve(AllMembers = true)]
public class TestGearDataObject : RealmObject
{
    [PrimaryKey]
    [MapTo("_id")]
    public ObjectId ID { get; set; } = ObjectId.GenerateNewId();

    [MapTo("usedTestGear")]
    public IList<StringRealmObject> usedTestGear { get; }

    [Preserve]
    public TestGearDataObject() { }
}

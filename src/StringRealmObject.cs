using MongoDB.Bson;
using Realms;

/// <summary>
/// One stored string, for lists of names such as the test gear used or a user's workgroups. A
/// RealmObject rather than an embedded one, because the same entry is linked from more than one
/// list.
/// </summary>
[Preserve(AllMembers = true)]
public class StringRealmObject : RealmObject
{
    [PrimaryKey]
    [MapTo("_id")]
    public ObjectId ID { get; set; } = ObjectId.GenerateNewId();

    [MapTo("value")]
    public string value { get; set; }

    [Preserve]
    public StringRealmObject() { }
}

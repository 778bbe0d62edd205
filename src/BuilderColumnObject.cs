using MongoDB.Bson;
using Realms;

/// <summary>
/// One filled row of a hazardous-area or loop check sheet: the result chosen and its comment.
/// </summary>
[Preserve(AllMembers = true)]
public class BuilderColumnObject : RealmObject
{
    [PrimaryKey]
    [MapTo("_id")]
    public ObjectId ID { get; set; } = ObjectId.GenerateNewId();

    [MapTo("result")]
    public string result { get; set; }

    [MapTo("comment")]
    public string commentInputField { get; set; }

    [Preserve]
    public BuilderColumnObject() { }
}

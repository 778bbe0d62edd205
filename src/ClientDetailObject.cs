/*
 * Realm object keyed by a string ID that stores a client's logo version number, starting at zero.
 */
using MongoDB.Bson;
using PropertyChanged;
using Realms;
using UnityEngine;

[Preserve(AllMembers = true)]
public class ClientDetailObject : RealmObject
{
    [PrimaryKey]
    [MapTo("_id")]
    [Preserve, DoNotNotify]
    public string ID { get; set; }

    [MapTo("logoVersion")]
    [Preserve, DoNotNotify]
    public int logoVersion { get; set; } = 0;
}

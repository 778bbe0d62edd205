using System.Collections.Generic;
using System.Linq;
using PropertyChanged;
using Realms;

/// <summary>
/// The equipment codes of one client, one record per client.
/// </summary>
[Preserve(AllMembers = true)]
public class ClientEquipmentCodeObject : RealmObject
{
    [PrimaryKey]
    [MapTo("_id")]
    [DoNotNotify]
    [Preserve]
    public string clientIdentifier { get; set; }

    [Preserve]
    public IList<EquipmentCodeDetailObject> items { get; }

    /// <summary>
    /// Sorted by code into a new list each time, so edits to the list do not reach the stored one.
    /// </summary>
    public IList<EquipmentCodeDetailObject> sortedByEquipmentCode
    {
        get
        {
            return items.OrderBy(t => t.equipmentCode).ToList();
        }
    }

    [Preserve]
    public ClientEquipmentCodeObject() { }

    public ClientEquipmentCodeObject(string clientIdentifier)
    {
        this.clientIdentifier = clientIdentifier;
    }
}

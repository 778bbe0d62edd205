/*
 * Stores a work group in Realm with a string primary key, a name, a shared account, an active user
 * list and an inactive user list. Both constructors mark the group active.
 */
using PropertyChanged;
using Realms;
using System.Linq;
using System.Collections.Generic;

[Realms.Preserve(AllMembers = true)]
public class UserGroup : RealmObject
{
    [Realms.MapTo("_id")]
    [PrimaryKey, DoNotNotify]
    public string identifier { get; set; }

    [Realms.MapTo("workgroupName"), DoNotNotify]
    public string workgroupName { get; set; }

    [Realms.MapTo("sharedAccount"), DoNotNotify]
    public UserObject sharedAccount { get; set; }

    [Realms.MapTo("users")]
    public IList<UserObject> users { get; }
    [Realms.MapTo("inactiveUsers")]
    public IList<UserObject> inactiveUsers { get; }

    [Realms.MapTo("isActive"), DoNotNotify]
    public bool isActive { get; set; }

    public UserGroup()
    {
        isActive = true;
    }

    public UserGroup(string identifier)
    {
        this.identifier = identifier;
        isActive = true;
    }

    [Ignored]
    public IEnumerable<UserObject> ActiveUsers { get { return users.Where(user => user.isActive); } }
}

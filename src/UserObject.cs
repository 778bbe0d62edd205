/*
 * Defines a user record stored in Realm, with woven accessors that read and write the realm once
 * the object is managed and plain backing fields before that; the nested helper copies those
 * backing fields into the realm when an unmanaged object is added. On top of the stored data it
 * derives a full name, initials and a privilege enum, checks reset tokens against an expiry time,
 * and keeps a most-recent-first list of test gear that drops its oldest entry once five are held.
 * Several members go through InspecRealm.instance for the current realm, its transactions and the
 * user list.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Linq;
using Realms;
using MongoDB.Bson;

/// <summary>
/// Woven ties the class to the nested RealmHelper, which Realm uses to create instances and to copy
/// unmanaged data in.
/// </summary>
[global::Realms.Preserve(AllMembers = true)]
[global::Realms.Woven(typeof(RealmHelper))]
public class UserObject : RealmObject
{
    /// <summary>
    /// Backing fields hold values only while the object is unmanaged; the two list fields instead
    /// cache the list returned by GetListValue.
    /// </summary>
    private IList<StringRealmObject> _userGroupIDs;
    private UserGroup _useGroup;
    private string _firstName;
    private string _lastName;
    private string _email;
    private string _ResetToken;
    private string _Privilege;
    private IList<StringRealmObject> _LastUsedTestGears;
    private bool _isActive;
    private DateTimeOffset? _ResetTokenExpiration;
    private UserObject _lastSelectedUser;
    private string _lastSelectedDateField;
    private byte[] _signatureData;
    /// <summary>
    /// Each new instance gets a freshly generated ObjectId, so an unmanaged object already has a
    /// primary key before it is added.
    /// </summary>
    private ObjectId _ID = ObjectId.GenerateNewId();

    #region Primitive Properties

    /// <summary>
    /// Primary key stored as _id; managed writes go through SetValueUnique instead of SetValue.
    /// </summary>
    [PrimaryKey]
    [global::Realms.MapTo("_id")]
    [global::PropertyChanged.DoNotNotify]
    [global::Realms.Preserve]
    [global::Realms.WovenProperty]
    public ObjectId ID
    {
        get => IsManaged ? (ObjectId)GetValue("_id") : _ID;
        set { if (IsManaged) SetValueUnique("_id", value); else { _ID = value; RaisePropertyChanged("ID"); } }
    }
    [global::Realms.MapTo("firstName")]
    [global::PropertyChanged.DoNotNotify]
    [global::Realms.Preserve]
    [global::Realms.WovenProperty]
    public string firstName
    {
        get => IsManaged ? (string)GetValue("firstName") : _firstName;
        // Every scalar property follows this shape: when managed, reads and writes go to the realm
        // under the mapped name, and writes need an open write transaction; otherwise they use the
        // backing field and raise PropertyChanged with the C# name.
        set { if (IsManaged) SetValue("firstName", value); else { _firstName = value; RaisePropertyChanged("firstName"); } }
    }
    [global::Realms.MapTo("lastName")]
    [global::PropertyChanged.DoNotNotify]
    [global::Realms.Preserve]
    [global::Realms.WovenProperty]
    public string lastName
    {
        get => IsManaged ? (string)GetValue("lastName") : _lastName;
        set { if (IsManaged) SetValue("lastName", value); else { _lastName = value; RaisePropertyChanged("lastName"); } }
    }
    [global::Realms.MapTo("email")]
    [global::PropertyChanged.DoNotNotify]
    [global::Realms.Preserve]
    [global::Realms.WovenProperty]
    public string email
    {
        get => IsManaged ? (string)GetValue("email") : _email;
        set { if (IsManaged) SetValue("email", value); else { _email = value; RaisePropertyChanged("email"); } }
    }
    [global::Realms.MapTo("resetToken")]
    [global::PropertyChanged.DoNotNotify]
    [global::Realms.Preserve]
    [global::Realms.WovenProperty]
    public string ResetToken
    {
        get => IsManaged ? (string)GetValue("resetToken") : _ResetToken;
        set { if (IsManaged) SetValue("resetToken", value); else { _ResetToken = value; RaisePropertyChanged("ResetToken"); } }
    }
    [global::Realms.MapTo("privilege")]
    [global::PropertyChanged.DoNotNotify]
    [global::Realms.Preserve]
    [global::Realms.WovenProperty]
    public string Privilege
    {
        get => IsManaged ? (string)GetValue("privilege") : _Privilege;
        set { if (IsManaged) SetValue("privilege", value); else { _Privilege = value; RaisePropertyChanged("Privilege"); } }
    }
    [global::Realms.MapTo("isActive")]
    [global::PropertyChanged.DoNotNotify]
    [global::Realms.Preserve]
    [global::Realms.WovenProperty]
    public bool isActive
    {
        get => IsManaged ? (bool)GetValue("isActive") : _isActive;
        set { if (IsManaged) SetValue("isActive", value); else { _isActive = value; RaisePropertyChanged("isActive"); } }
    }
    [global::Realms.MapTo("resetTokenExpiration")]
    [global::PropertyChanged.DoNotNotify]
    [global::Realms.Preserve]
    [global::Realms.WovenProperty]
    public DateTimeOffset? ResetTokenExpiration
    {
        // Nullable, so a user without a pending reset can have no expiry; IsResetTokenValid treats
        // null as invalid.
        get => IsManaged ? (DateTimeOffset?)GetValue("resetTokenExpiration") : _ResetTokenExpiration;
        set { if (IsManaged) SetValue("resetTokenExpiration", value); else { _ResetTokenExpiration = value; RaisePropertyChanged("ResetTokenExpiration"); } }
    }
    [global::Realms.MapTo("lastSelectedDateField")]
    [global::PropertyChanged.DoNotNotify]
    [global::Realms.Preserve]
    [global::Realms.WovenProperty]
    public string lastSelectedDateField
    {
        get => IsManaged ? (string)GetValue("lastSelectedDateField") : _lastSelectedDateField;
        set { if (IsManaged) SetValue("lastSelectedDateField", value); else { _lastSelectedDateField = value; RaisePropertyChanged("lastSelectedDateField"); } }
    }
    [global::Realms.MapTo("signature")]
    [global::PropertyChanged.DoNotNotify]
    [global::Realms.Preserve]
    [global::Realms.WovenProperty]
    public byte[] signatureData
    {
        get => IsManaged ? (byte[])GetValue("signature") : _signatureData;
        set { if (IsManaged) SetValue("signature", value); else { _signatureData = value; RaisePropertyChanged("signatureData"); } }
    }

    #endregion

    #region List Properties

    /// <summary>
    /// The first read caches the list in the backing field; CopyToRealm clears that cache so the
    /// managed list is fetched afterwards.
    /// </summary>
    [global::Realms.MapTo("userGroupIdentifiers")]
    [global::Realms.Preserve]
    [global::Realms.WovenProperty]
    public IList<StringRealmObject> userGroupIDs => _userGroupIDs ??= GetListValue<StringRealmObject>("userGroupIdentifiers");

    [global::Realms.MapTo("lastUsedTestGears")]
    [global::Realms.Preserve]
    [global::Realms.WovenProperty]
    public IList<StringRealmObject> LastUsedTestGears => _LastUsedTestGears ??= GetListValue<StringRealmObject>("lastUsedTestGears");

    #endregion

    #region Relationships
    /// <summary>
    /// Links to another stored object; CopyToRealm adds the linked object to the realm before
    /// setting the link.
    /// </summary>
    [global::Realms.MapTo("userGroup")]
    [global::PropertyChanged.DoNotNotify]
    [global::Realms.Preserve]
    [global::Realms.WovenProperty]
    public UserGroup useGroup
    {
        get => IsManaged ? (UserGroup)GetValue("userGroup") : _useGroup;
        set { if (IsManaged) SetValue("userGroup", value); else { _useGroup = value; RaisePropertyChanged("useGroup"); } }
    }
    [global::Realms.MapTo("lastSelectedUser")]
    [global::PropertyChanged.DoNotNotify]
    [global::Realms.Preserve]
    [global::Realms.WovenProperty]
    public UserObject lastSelectedUser
    {
        get => IsManaged ? (UserObject)GetValue("lastSelectedUser") : _lastSelectedUser;
        set { if (IsManaged) SetValue("lastSelectedUser", value); else { _lastSelectedUser = value; RaisePropertyChanged("lastSelectedUser"); } }
    }

    #endregion

    #region Class extension

    /// <summary>
    /// True for any non-null array, including an empty one.
    /// </summary>
    public bool HasSignature => signatureData != null;

    /// <summary>
    /// Changing a managed list needs a write transaction, which this method does not open; it logs
    /// whether the caller has one.
    /// </summary>
    public void UpdateTestEquipment(IList<StringRealmObject> equipment)
    {
        UnityEngine.Debug.LogError("on update test equipment --- ! is in transaction" + InspecRealm.instance.CurrentRealm.IsInTransaction);
        UpdateList(equipment);
    }

    /// <summary>
    /// Keeps LastUsedTestGears most-recent-first, matching entries by value string. Example:
    /// [A,B,C,D,E] with input [C,F]: C is removed and reinserted at the front giving [C,A,B,D,E]; F
    /// is new and five are held, so E is dropped, giving [F,C,A,B,D]. The last input item ends up
    /// first.
    /// </summary>
    private void UpdateList(IList<StringRealmObject> equipmentList)
    {
        // Null or empty input returns before the list is logged or QueryUsersSet is called.
        if (equipmentList is null || equipmentList.Count == 0)
        {
            UnityEngine.Debug.LogError("NO changes");
            return;
        }

        foreach (var equipment in equipmentList)
        {
            var existingEquipment = LastUsedTestGears
                .FirstOrDefault(g => g.value == equipment.value);
            if (existingEquipment is not null)
            {
                LastUsedTestGears.Remove(existingEquipment);
            }
            else if (LastUsedTestGears.Count >= 5)
            {
                // Drops the oldest entry only for new values; a value already present is moved
                // rather than adding to the count.
                LastUsedTestGears.RemoveAt(LastUsedTestGears.Count - 1);
            }
            LastUsedTestGears.Insert(0, equipment);
        }

        var print = String.Join(", ", LastUsedTestGears.Select(g => g.value));
        UnityEngine.Debug.Log($"Updated LastUsedTestGears: {print}" + "  " + ID);
        UnityEngine.Debug.Log("WITHIN WRITE");
        InspecRealm.instance.QueryUsersSet();
    }
    #endregion

    /// <summary>
    /// Requires an exact, case-sensitive token match and an expiry not yet passed; a null expiry
    /// makes the lifted comparison false, so the token is then rejected.
    /// </summary>
    public bool IsResetTokenValid(string resetToken)
    {
        if(ResetToken == resetToken && ResetTokenExpiration >= DateTimeOffset.UtcNow)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Null names concatenate as empty, so first name Ann with no last name gives "Ann ";
    /// GetUserData matches dropdown text against this value.
    /// </summary>
    public string fullName
    {
        get
        {
            return firstName + " " + lastName;
        }
    }

    public string initials
    {
        get
        {
            // Both names must be non-empty: Ann and Lee give "AL", while a missing or empty name
            // on either side gives "#".
            if (firstName?.Length > 0 && lastName?.Length > 0)
            {
                return firstName.Substring(0, 1) + lastName.Substring(0, 1);
            }
            else
            {
                return "#";
            }
        }
    }
    //parameterless constructor
    [global::Realms.Preserve]
    public UserObject()
    {
        // Every constructor marks the user active; this parameterless one is also what
        // RealmHelper.CreateInstance calls.
        this.isActive = true;
    }

    public UserObject(string firstName, string lastName)
    {
        this.firstName = firstName;
        this.lastName = lastName;
        this.isActive = true;
    }
    public UserObject(string firstName, string lastName, string email)
    {
        this.firstName = firstName;
        this.lastName = lastName;
        this.email = email;
        this.isActive = true;
    }

    public UserObject(string firstName, string lastName, string email, ObjectId id)
    {
        this.firstName = firstName;
        this.lastName = lastName;
        this.email = email;
        this.isActive = true;
        // Overrides the ObjectId generated by the field initializer.
        this.ID = id;
    }

    /// <summary>
    /// PrivilegeLevel stores these in Privilege as the enum name string.
    /// </summary>
    public enum UserPrivilege
    {
        User,
        SharedAccount,
        Administrator,
        SuperUser
    }

    /// <summary>
    /// Takes the text of the selected dropdown option and scans the users of the user group for the
    /// first whose fullName equals it; with duplicate names the first found wins, and no match
    /// returns null.
    /// </summary>
    public static UserObject GetUserData(TMPro.TMP_Dropdown dropdown)
    {
        //get full name from dropdown
        string _selectedUserName = dropdown.options[dropdown.value].text;
        //find user object with full name

        foreach (var userObject in InspecRealm.instance.GetUsersBelongingToUserGroup())
        {
            if (userObject.fullName == _selectedUserName)
            {
                return userObject;
            }
        }

        return null;
    }

    public UserPrivilege PrivilegeLevel
    {
        get
        {
            // Enum.TryParse is case-sensitive here and also accepts numeric strings, so "2" parses
            // as Administrator; null or unrecognised text falls back to User.
            if (Enum.TryParse(Privilege, out UserPrivilege userPrivilege))
            {
                return userPrivilege;
            }
            else
            {
                return UserPrivilege.User;
            }
        }
        set
        {
            // Uses the caller's transaction when one is already open instead of starting a second
            // one; otherwise wraps the assignment in its own Write.
            if (InspecRealm.instance.CurrentRealm.IsInTransaction)
            {
                Privilege = value.ToString();
            }
            else
            {
                InspecRealm.instance.CurrentRealm.Write(() => Privilege = value.ToString());
            }
        }
    }

    private class RealmHelper : global::Realms.Weaving.IRealmObjectHelper
    {
        [global::Realms.Preserve]
        public RealmHelper()
        {
        }

        public IRealmObjectBase CreateInstance() => new UserObject();

        public ManagedAccessor CreateAccessor() => null;

        /// <summary>
        /// Runs when an unmanaged object is added; by then IsManaged is true, so each property
        /// setter writes into the realm while the values come from the backing fields. With
        /// skipDefaults, fields still at their default (null or false) are skipped, so a false
        /// _isActive is not written; ResetTokenExpiration and both links are always written.
        /// </summary>
        [global::Realms.Preserve]
        public void CopyToRealm(IRealmObjectBase instance, bool update, bool skipDefaults)
        {
            var userObject = (UserObject)instance;

            // Linked objects are added first, with the same update flag, so the link points at a
            // managed object.
            if (userObject._useGroup != null)
            {
                userObject.Realm.Add(userObject._useGroup, update);
            }
            userObject.useGroup = userObject._useGroup;

            if (!skipDefaults || userObject._firstName != null)
            {
                userObject.firstName = userObject._firstName;
            }
            if (!skipDefaults || userObject._lastName != null)
            {
                userObject.lastName = userObject._lastName;
            }
            if (!skipDefaults || userObject._email != null)
            {
                userObject.email = userObject._email;
            }
            if (!skipDefaults || userObject._ResetToken != null)
            {
                userObject.ResetToken = userObject._ResetToken;
            }
            if (!skipDefaults || userObject._Privilege != null)
            {
                userObject.Privilege = userObject._Privilege;
            }
            if (!skipDefaults || userObject._isActive)
            {
                userObject.isActive = userObject._isActive;
            }
            userObject.ResetTokenExpiration = userObject._ResetTokenExpiration;

            if (userObject._lastSelectedUser != null)
            {
                userObject.Realm.Add(userObject._lastSelectedUser, update);
            }
            userObject.lastSelectedUser = userObject._lastSelectedUser;

            if (!skipDefaults || userObject._lastSelectedDateField != null)
            {
                userObject.lastSelectedDateField = userObject._lastSelectedDateField;
            }
            if (!skipDefaults || userObject._signatureData != null)
            {
                userObject.signatureData = userObject._signatureData;
            }

            // The cached list is taken and the field nulled so the property getter fetches the
            // managed list, then PopulateCollection copies the unmanaged items into it.
            var userGroupIDs = userObject._userGroupIDs;
            userObject._userGroupIDs = null;
            global::Realms.CollectionExtensions.PopulateCollection(userGroupIDs, userObject.userGroupIDs, update, skipDefaults);

            var lastUsedTestGears = userObject._LastUsedTestGears;
            userObject._LastUsedTestGears = null;
            global::Realms.CollectionExtensions.PopulateCollection(lastUsedTestGears, userObject.LastUsedTestGears, update, skipDefaults);
        }

        /// <summary>
        /// Always succeeds, returning the ID as the primary key.
        /// </summary>
        [global::Realms.Preserve]
        public bool TryGetPrimaryKeyValue(IRealmObjectBase instance, out RealmValue value)
        {
            value = ((UserObject)instance).ID;
            return true;
        }
    }
}
#nullable restore
#pragma warning restore 0246, 1591

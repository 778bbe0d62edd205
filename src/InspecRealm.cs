using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Realms;
using UnityEngine;

/// <summary>
/// Opens the realm and answers the questions the panels ask of it.
/// </summary>
public class InspecRealm : MonoBehaviour
{
    public static InspecRealm instance;

    public enum GroupType { client, site, plant }

    public Realm CurrentRealm;

    public InstrumentObject GetSelectedInstrument() => throw new NotImplementedException();

    public InstrumentObject FindParentInstrument(ICalibrationDataObject calibration) => throw new NotImplementedException();

    public List<string> GetUniqueGroup(GroupType type, string parent = null, string client = null, bool activeOnly = false) => throw new NotImplementedException();

    public IEnumerable<InstrumentObject> GetMatchingInstruments(string client, string site, string plant, bool activeOnly) => throw new NotImplementedException();

    public UserObject GetUser() => throw new NotImplementedException();

    public IEnumerable<UserObject> GetUsersBelongingToUserGroup() => throw new NotImplementedException();

    public void QueryUsersSet() => throw new NotImplementedException();

    public void UpdateLastSelectedDate(DateTimeOffset date) => throw new NotImplementedException();

    public void UpdateLastSelectedUser(UserObject user) => throw new NotImplementedException();

    public void UpdateUserTestEquipment(IList<StringRealmObject> testGear) => throw new NotImplementedException();

    public void AddUserToGroup(string firstName, string lastName) => throw new NotImplementedException();

    public void RemoveUserFromUseGroup(UserObject user) => throw new NotImplementedException();

    public void CreateNewWorkgroup(string identifier, string workgroupName, List<UserObject> users) => throw new NotImplementedException();

    public void UpdateWorkgroup(string identifier, List<UserObject> users) => throw new NotImplementedException();

    public void RemoveUserGroup(UserGroup group) => throw new NotImplementedException();

    public Task<(bool, string)> SetResetTokenAsync(string email) => throw new NotImplementedException();

    public Task<bool> ResetPassword(string token, string email, string newPassword) => throw new NotImplementedException();

    public bool CompareLogoVersions(string clientName) => throw new NotImplementedException();

    public void OnLogoUpdated(string clientName) => throw new NotImplementedException();

    public void AttemptToClaimJob(JobPDFObject job) => throw new NotImplementedException();
}

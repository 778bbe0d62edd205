using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Realms;
using Realms.Sync;
using UnityEngine;

/// <summary>
/// Owns the signed-in account and the synced realm: the signed-in user, the instrument that is
/// selected, and the queries over clients, sites, plants, users and workgroups.
/// </summary>
public class InspecRealm : MonoBehaviour
{
    public static InspecRealm instance;

    public enum GroupType { client, site, plant }

    public string appId;
    /// <summary>
    /// The realm file; a new one starts from the seed file when there is one.
    /// </summary>
    public string realmPath;
    public string seedPath;

    public Realm CurrentRealm { get; private set; }

    private App app;
    private UserObject user;
    private InstrumentObject selectedInstrument;

    void Awake()
    {
        instance = this;
        app = App.Create(new AppConfiguration(appId) { BaseFilePath = Application.persistentDataPath });
    }

    /// <summary>
    /// Signs in, opens the realm and raises Constants.onLogin. A refused sign-in returns false.
    /// </summary>
    public async Task<bool> Login(string email, string password)
    {
        try
        {
            await app.LogInAsync(Credentials.EmailPassword(email, password));
        }
        catch (Exception e)
        {
            Debug.LogWarning("Sign-in refused: " + e.Message);
            return false;
        }
        if (!File.Exists(realmPath) && File.Exists(seedPath))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(realmPath)));
            File.Copy(seedPath, realmPath);
        }
        CurrentRealm = Realm.GetInstance(new FlexibleSyncConfiguration(app.CurrentUser, realmPath));
        QueryUsersSet();
        Constants.onLogin.Invoke();
        return true;
    }

    public async Task LogOut()
    {
        if (app.CurrentUser != null)
        {
            await app.CurrentUser.LogOutAsync();
        }
        user = null;
        selectedInstrument = null;
    }

    /// <summary>
    /// Re-reads the signed-in user from the realm.
    /// </summary>
    public void QueryUsersSet()
    {
        string email = app.CurrentUser?.Profile.Email;
        user = CurrentRealm.All<UserObject>().AsEnumerable()
            .FirstOrDefault(u => string.Equals(u.email, email, StringComparison.OrdinalIgnoreCase));
    }

    public UserObject GetUser()
    {
        return user;
    }

    /// <summary>
    /// The active users of the signed-in user's workgroup.
    /// </summary>
    public IEnumerable<UserObject> GetUsersBelongingToUserGroup()
    {
        return user?.useGroup?.ActiveUsers.ToList() ?? new List<UserObject>();
    }

    public InstrumentObject GetSelectedInstrument()
    {
        return selectedInstrument;
    }

    public void SelectInstrument(InstrumentObject instrument)
    {
        selectedInstrument = instrument;
    }

    /// <summary>
    /// The instrument whose calibration lists hold the calibration, deleted ones included.
    /// </summary>
    public InstrumentObject FindParentInstrument(ICalibrationDataObject calibration)
    {
        return CurrentRealm.All<InstrumentObject>().AsEnumerable().FirstOrDefault(i =>
            i.performedTransmitterCalibrations.Any(c => c.ID == calibration.ID)
            || i.performedControlValveCalibrations.Any(c => c.ID == calibration.ID)
            || i.performedDigitalSwitchCalibrations.Any(c => c.ID == calibration.ID)
            || i.performedPDFCalibrations.Any(c => c.ID == calibration.ID));
    }

    /// <summary>
    /// The distinct clients, sites of a client, or plants of a site, sorted. With
    /// currentClient and no client given, plants are those of the client being viewed.
    /// </summary>
    public List<string> GetUniqueGroup(GroupType type, string parent = null, string client = null, bool currentClient = false)
    {
        if (currentClient && client == null)
        {
            client = Constants.clientIdentifier;
        }
        IEnumerable<InstrumentObject> instruments = CurrentRealm.All<InstrumentObject>().AsEnumerable();
        switch (type)
        {
            case GroupType.client:
                return instruments.Select(i => i.clientIdentifier).Distinct().OrderBy(s => s).ToList();
            case GroupType.site:
                return instruments.Where(i => parent == null || i.clientIdentifier == parent)
                    .Select(i => i.siteIdentifier).Distinct().OrderBy(s => s).ToList();
            default:
                return instruments.Where(i => (parent == null || i.siteIdentifier == parent) && (client == null || i.clientIdentifier == client))
                    .Select(i => i.plantIdentifier).Distinct().OrderBy(s => s).ToList();
        }
    }

    public IEnumerable<InstrumentObject> GetMatchingInstruments(string client, string site, string plant, bool activeOnly)
    {
        return CurrentRealm.All<InstrumentObject>().AsEnumerable()
            .Where(i => i.clientIdentifier == client && i.siteIdentifier == site && i.plantIdentifier == plant && (!activeOnly || i.isActive))
            .OrderBy(i => i.tagIdentifier).ToList();
    }

    public void UpdateLastSelectedDate(DateTimeOffset date)
    {
        WriteUser(u => u.lastSelectedDateField = date.ToString("o"));
    }

    public void UpdateLastSelectedUser(UserObject selected)
    {
        WriteUser(u => u.lastSelectedUser = selected);
    }

    public void UpdateUserTestEquipment(IList<StringRealmObject> equipment)
    {
        WriteUser(u => u.UpdateTestEquipment(equipment));
    }

    private void WriteUser(Action<UserObject> change)
    {
        if (user != null)
        {
            CurrentRealm.Write(() => change(user));
        }
    }

    /// <summary>
    /// A desktop that can render PDFs takes an unclaimed job for itself.
    /// </summary>
    public void AttemptToClaimJob(JobPDFObject job)
    {
        if (!PDFCreator.CanPerformPDFPrintJob() || !string.IsNullOrEmpty(job.assignedTo))
        {
            return;
        }
        CurrentRealm.Write(() =>
        {
            job.assignedTo = Util.GetComputerID();
            job.status = "In Progress";
        });
    }

    public void RemoveUserFromUseGroup(UserObject userObject)
    {
        throw new NotImplementedException();
    }

    public void AddUserToGroup(string firstName, string lastName)
    {
        throw new NotImplementedException();
    }

    public void RemoveUserGroup(UserGroup group)
    {
        throw new NotImplementedException();
    }

    public void CreateNewWorkgroup(string identifier, string workgroupName, List<UserObject> users)
    {
        throw new NotImplementedException();
    }

    public void UpdateWorkgroup(string identifier, List<UserObject> users)
    {
        throw new NotImplementedException();
    }

    public Task<(bool, string)> SetResetTokenAsync(string email)
    {
        throw new NotImplementedException();
    }

    public Task<bool> ResetPassword(string token, string email, string newPassword)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// True when the logo kept on this computer is the client's current one.
    /// </summary>
    public bool CompareLogoVersions(string clientName)
    {
        return ClientEx.GetLocalLogoVersion(clientName) == (CurrentRealm.Find<ClientDetailObject>(clientName)?.logoVersion ?? 0);
    }

    public void OnLogoUpdated(string clientName)
    {
        PlayerPrefs.SetInt(clientName + Constants.playerPrefsLogoVersionKey, CurrentRealm.Find<ClientDetailObject>(clientName)?.logoVersion ?? 0);
        Constants.onUIRefresh.Invoke();
    }
}

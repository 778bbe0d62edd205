using System;
using System.Collections.Generic;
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
    public string realmPath;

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
        user = FindUser(app.CurrentUser?.Profile.Email);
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

    /// <summary>
    /// Takes the user out of the workgroups that list it and keeps it as an inactive member, so
    /// records that name the user still find it.
    /// </summary>
    public void RemoveUserFromUseGroup(UserObject userObject)
    {
        CurrentRealm.Write(() =>
        {
            foreach (UserGroup group in CurrentRealm.All<UserGroup>().AsEnumerable().Where(g => g.users.Contains(userObject)).ToList())
            {
                group.users.Remove(userObject);
                group.inactiveUsers.Add(userObject);
            }
            userObject.isActive = false;
        });
    }

    /// <summary>
    /// Adds a user by name to the signed-in user's workgroup.
    /// </summary>
    public void AddUserToGroup(string firstName, string lastName)
    {
        UserGroup group = user.useGroup;
        CurrentRealm.Write(() =>
        {
            var added = new UserObject(firstName, lastName);
            group.users.Add(added);
            added.useGroup = group;
        });
    }

    /// <summary>
    /// A deleted workgroup is kept inactive, with its members, and is no longer listed.
    /// </summary>
    public void RemoveUserGroup(UserGroup group)
    {
        CurrentRealm.Write(() => group.isActive = false);
    }

    /// <summary>
    /// Makes the workgroup (or brings a deleted one of that identifier back) with these members.
    /// </summary>
    public void CreateNewWorkgroup(string identifier, string workgroupName, List<UserObject> users)
    {
        CurrentRealm.Write(() =>
        {
            UserGroup group = CurrentRealm.Find<UserGroup>(identifier) ?? CurrentRealm.Add(new UserGroup(identifier));
            group.workgroupName = workgroupName;
            group.isActive = true;
        });
        UpdateWorkgroup(identifier, users);
    }

    /// <summary>
    /// Sets the workgroup's members to the given entries. An entry that matches a member, present
    /// or former, by e-mail or by name updates that user (keeping its signature and privilege);
    /// others become new users; members left out become inactive.
    /// </summary>
    public void UpdateWorkgroup(string identifier, List<UserObject> users)
    {
        UserGroup group = CurrentRealm.Find<UserGroup>(identifier);
        CurrentRealm.Write(() =>
        {
            List<UserObject> known = group.users.Concat(group.inactiveUsers).ToList();
            group.users.Clear();
            group.inactiveUsers.Clear();
            foreach (UserObject entry in users)
            {
                UserObject member = known.FirstOrDefault(u => !string.IsNullOrEmpty(entry.email) && string.Equals(u.email, entry.email, StringComparison.OrdinalIgnoreCase))
                    ?? known.FirstOrDefault(u => string.Equals(u.fullName, entry.fullName, StringComparison.OrdinalIgnoreCase));
                if (member == null)
                {
                    member = CurrentRealm.Add(entry);
                    member.useGroup = group;
                }
                known.Remove(member);
                member.firstName = entry.firstName;
                member.lastName = entry.lastName;
                member.email = entry.email;
                member.isActive = true;
                group.users.Add(member);
            }
            foreach (UserObject former in known)
            {
                former.isActive = false;
                group.inactiveUsers.Add(former);
            }
        });
    }

    /// <summary>
    /// Keeps a new reset token, valid for an hour, on the user of that e-mail and mails it; the
    /// token goes only to the e-mail. Tells whether the user was found.
    /// </summary>
    public async Task<bool> SetResetTokenAsync(string email)
    {
        UserObject account = FindUser(email);
        if (account == null)
        {
            return false;
        }
        string token = Util.GetRandomCharacters(8);
        account.Realm.Write(() =>
        {
            account.ResetToken = token;
            account.ResetTokenExpiration = DateTimeOffset.UtcNow.AddHours(1);
        });
        // The e-mail is printed on the console.
        Console.WriteLine($"[mail] to {email}: your password reset token is {token}");
        return true;
    }

    /// <summary>
    /// True when the token is the current reset token of the user of that e-mail.
    /// </summary>
    public bool IsResetTokenValid(string email, string token)
    {
        UserObject account = FindUser(email);
        return account != null && account.IsResetTokenValid(token);
    }

    /// <summary>
    /// Sets the new password through the sign-in service when the token is the user's current
    /// one; the token is then spent.
    /// </summary>
    public async Task<bool> ResetPassword(string token, string email, string newPassword)
    {
        UserObject account = FindUser(email);
        if (account == null || !account.IsResetTokenValid(token))
        {
            return false;
        }
        try
        {
            await app.EmailPasswordAuth.CallResetPasswordFunctionAsync(email, newPassword, token);
        }
        catch (Exception e)
        {
            Debug.LogWarning("Password reset refused: " + e.Message);
            return false;
        }
        account.Realm.Write(() =>
        {
            account.ResetToken = null;
            account.ResetTokenExpiration = null;
        });
        return true;
    }

    /// <summary>
    /// The user of that e-mail; before anyone signs in (a password reset) the realm is opened
    /// from its file.
    /// </summary>
    private UserObject FindUser(string email)
    {
        return (CurrentRealm ?? Realm.GetInstance(realmPath)).All<UserObject>().AsEnumerable()
            .FirstOrDefault(u => string.Equals(u.email, email, StringComparison.OrdinalIgnoreCase));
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

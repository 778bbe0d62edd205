/*
 * Drives the user, workgroup, test gear and password-reset screens with scripted input, then
 * checks the realm and the shown UI. OpenSettings signs in and opens settings, and can also select
 * a workgroup by its identifier. Workgroups are read with Find by identifier, and users by their
 * index in a group's users list. Deleting a user or a workgroup takes two clicks and sets isActive
 * to false rather than removing the object, and removed users move into inactiveUsers. The reset
 * tests read the token straight from the host's realm file.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Realms;
using Xunit;

public class UsersTests
{
    /// <summary>
    /// W is the workgroups settings panel and U the user dialog inside it.
    /// </summary>
    const string W = "Settings/Workgroups", U = W + "/UserDialog";

    static TestHost OpenSettings(string email, string password, string group = null)
    {
        var host = new TestHost();
        host.SignIn(email, password);
        host.Run("click Canvas/Toolbar/SettingsPanel");
        if (group != null)
        {
            // The list shows the active groups sorted by name, so the row is the group's 1-based
            // place there. For example, the group sorted second is clicked as #2. An identifier
            // that is not found gives -1 + 1, so row 0.
            int row = InspecRealm.instance.CurrentRealm.All<UserGroup>().AsEnumerable().Where(g => g.isActive)
                .OrderBy(g => g.workgroupName).ToList().FindIndex(g => g.identifier == group) + 1;
            host.Run($"click {W}/workgroupList/workgroup(Clone)#{row}");
        }
        return host;
    }

    [Fact]
    public void ACalibrationsSaveMakesItsTestGearTheConductorsNewestOfFiveLastUsed()
    {
        using var host = new TestHost();
        host.SignIn();
        // Five gear names that are put in the signed-in user's last-used list before the
        // calibration.
        string[] before = { "HART COMMUNICATOR 475", "BEAMEX MC5IS", "BEAMEX MC6", "Fusion Splicer", "BEAMEX MC5" };
        InspecRealm.instance.CurrentRealm.Write(() =>
        {
            foreach (string name in before)
                InspecRealm.instance.GetUser().LastUsedTestGears.Add(new StringRealmObject { value = name });
        });
        const string Gear = "Canvas/Panels/Calibration/Form/Transmitter/testGear/gearList";
        host.Open("Harbour Dairy", "Northport", "Milk Powder", "PT-101");
        // Clicks every listed gear except BEAMEX MC6, then one new gear, and saves the
        // calibration.
        host.Run("click Plant/actionMenu/menu/addCalibration\nclick Plant/actionMenu/addCalibrationArea/Calibration\nwait 0.1\n" +
            string.Concat(before.Where(g => g != "BEAMEX MC6").Append("Megger MIT230").Select(g => $"click \"{Gear}/{g}\"\n")) + "click Canvas/Toolbar/SaveChanges");

        var used = InspecRealm.instance.GetUser().LastUsedTestGears.Select(g => g.value).ToList();
        // The two newest entries are compared after sorting, so their order relative to each other
        // is not checked.
        Assert.Equal(new[] { "BEAMEX MC6", "Megger MIT230" }, used.Take(2).OrderBy(g => g));
        // The remaining three keep their earlier order. That makes five entries in all, and BEAMEX
        // MC5 has dropped off.
        Assert.Equal(new[] { "HART COMMUNICATOR 475", "BEAMEX MC5IS", "Fusion Splicer" }, used.Skip(2));
    }

    [Fact]
    public void ANewUserWithADrawnSignatureJoinsTheChosenWorkgroup()
    {
        using var host = OpenSettings("ann.hill@example.com", "calibrate1");
        // With only a first name entered, the create button stays off.
        Assert.Contains("createButton [button] (off)", host.Run($"click {W}/createUser\ntype {U}/firstName Cara\nshow {U}"));
        host.Run($"type {U}/lastName Diaz\ntype {U}/emailAddress cara@example.com\nchoose {U}/privledgeLevel Administrator\n" +
            $"click {U}/editSignatureCanvas/editSignatureButton\ndrag {U}/signatureView/signaturePad 10,10 80,40\n" +
            $"click {U}/editInProgressButtons/saveSignatureChangesButton\nclick {U}/createButton");

        // The new user is found in the north-field group's users.
        UserObject cara = InspecRealm.instance.CurrentRealm.Find<UserGroup>("north-field").users.Single(u => u.firstName == "Cara");
        Assert.Equal("cara@example.com", cara.email);
        Assert.True(cara.HasSignature);
        Assert.Equal(UserObject.UserPrivilege.Administrator, cara.PrivilegeLevel);
        Assert.Contains("Cara Diaz", host.Run($"show {W}/userList"));
    }

    [Fact]
    public void EditingAUserChangesNameAndReplacesOrClearsTheSignature()
    {
        using var host = OpenSettings("ann.hill@example.com", "calibrate1");
        host.Run($"click {W}/userList/user(Clone)#2\nclick {W}/editUser\ntype {U}/firstName Benjamin\ntype {U}/emailAddress ben@example.com\n" +
            $"click {U}/editSignatureCanvas/editSignatureButton\ndrag {U}/signatureView/signaturePad 5,5 50,30\n" +
            $"click {U}/editInProgressButtons/saveSignatureChangesButton\nclick {U}/createButton");
        Assert.Contains("*Administrator*", host.Run($"click {W}/userList/user(Clone)#1\nclick {W}/editUser\nshow {U}/privledgeLevel"));
        // The signature editor is opened and saved without drawing, which clears this user's
        // signature, as users[0] then shows.
        host.Run($"click {U}/editSignatureCanvas/editSignatureButton\nclick {U}/editInProgressButtons/saveSignatureChangesButton\nclick {U}/createButton");

        var users = InspecRealm.instance.CurrentRealm.Find<UserGroup>("north-field").users;
        // fullName joins the changed first name with the last name that was kept.
        Assert.Equal(("Benjamin Ngata", "ben@example.com", true), (users[1].fullName, users[1].email, users[1].HasSignature));
        Assert.False(users[0].HasSignature);
        Assert.Equal(UserObject.UserPrivilege.Administrator, users[0].PrivilegeLevel);
    }

    [Fact]
    public void AnotherUsersSignatureIsNeitherCreatedNorSavedWithAUser()
    {
        using var host = OpenSettings("ann.hill@example.com", "calibrate1");
        // One user is opened and cancelled, then another is opened and saved unchanged. Neither
        // step may copy a signature to that user.
        host.Run($"click {W}/userList/user(Clone)#1\nclick {W}/editUser\nclick {U}/cancelButton\nclick {W}/userList/user(Clone)#2\nclick {W}/editUser\nclick {U}/createButton");
        string dialog = host.Run($"click {W}/createUser\ntype {U}/firstName Cara\ntype {U}/lastName Diaz\nshow {U}\nclick {U}/createButton");
        // ADD SIGNATURE in a new user's dialog shows that no signature was carried into it.
        Assert.Contains("ADD SIGNATURE", dialog);

        var users = InspecRealm.instance.CurrentRealm.Find<UserGroup>("north-field").users;
        Assert.False(users[1].HasSignature);
        Assert.False(users.Single(u => u.firstName == "Cara").HasSignature);
    }

    [Fact]
    public void AUserIsDeletedOnTheSecondClickAndCancellingKeepsIt()
    {
        using var host = OpenSettings("ann.hill@example.com", "calibrate1");
        // Delete, cancel, delete: the button now reads CONFIRM DELETE, but the user stays active
        // until it is clicked again.
        host.Run($"click {W}/userList/user(Clone)#2\nclick {W}/editUser\nclick {U}/deleteButton\nclick {U}/cancelDeleteButton\nclick {U}/deleteButton");
        Assert.Contains("CONFIRM DELETE", host.Run($"show {U}/deleteButton"));
        UserObject ben = InspecRealm.instance.CurrentRealm.Find<UserGroup>("north-field").users[1];
        Assert.True(ben.isActive);

        // Closing and reopening the dialog resets the armed delete, so the first click only arms
        // it again.
        host.Run($"click {U}/cancelButton\nclick {W}/userList/user(Clone)#2\nclick {W}/editUser\nclick {U}/deleteButton");
        Assert.True(ben.isActive);
        host.Run($"click {U}/deleteButton");
        Assert.False(ben.isActive);
        // A deleted user moves to inactiveUsers and leaves the shown list.
        Assert.Contains(ben, InspecRealm.instance.CurrentRealm.Find<UserGroup>("north-field").inactiveUsers);
        Assert.DoesNotContain("Ben Ngata", host.Run($"show {W}/userList"));
    }

    [Fact]
    public void CreatingAWorkgroupAddsASpareRowPerFilledOneAndKeepsOnlyIdentifierCharacters()
    {
        using var host = OpenSettings("eve.irwin@example.com", "calibrate3");
        const string D = W + "/WorkgroupDialog";
        host.Run($"click {W}/createWorkgroup\ntype {D}/workgroupName R&D_Lab #2\n" +
            $"type {D}/members/member(Clone)/firstName Cara\ntype {D}/members/member(Clone)/lastName Diaz\ntype {D}/members/member(Clone)/emailAddress cara@example.com");
        // Filling the first member row adds a spare one. The match count minus one leaves out the
        // "members" container itself.
        Assert.Equal(2, Regex.Matches(host.Run($"show {D}/members"), "member").Count - 1);
        host.Run($"type {D}/members/member(Clone)#2/firstName Dan\ntype {D}/members/member(Clone)#2/lastName Ede\nclick {D}/createWorkgroup");

        // The identifier drops the space and the #, so R&D_Lab #2 becomes R&D_Lab2, while the
        // display name is kept whole.
        UserGroup group = InspecRealm.instance.CurrentRealm.Find<UserGroup>("R&D_Lab2");
        Assert.Equal("R&D_Lab #2", group.workgroupName);
        Assert.Equal(new[] { "Cara Diaz", "Dan Ede" }, group.users.Select(u => u.fullName));
        // Each member's useGroup points back at the group it was created in.
        Assert.Same(group, group.users[0].useGroup);
        Assert.Contains("title \"R&D_Lab #2\"", host.Run($"show {W}/workgroupList"));
    }

    [Fact]
    public void EditingAWorkgroupKeepsMatchedMembersAndRetiresRemovedOnes()
    {
        using var host = OpenSettings("eve.irwin@example.com", "calibrate3", "north-field");
        const string D = W + "/WorkgroupDialog/members";
        UserObject ann = InspecRealm.instance.CurrentRealm.Find<UserGroup>("north-field").users[0];
        // Member #1 gets a new last name. Member #2 is deleted, and the row that then sits at #2
        // is filled in as a new member.
        host.Run($"click {W}/editWorkgroup\ntype {D}/member(Clone)#1/lastName Hill-Smith\nclick {D}/member(Clone)#2/deleteButton\n" +
            $"type {D}/member(Clone)#2/firstName Cara\ntype {D}/member(Clone)#2/lastName Diaz\nclick {W}/WorkgroupDialog/createWorkgroup");

        UserGroup group = InspecRealm.instance.CurrentRealm.Find<UserGroup>("north-field");
        Assert.Equal(new[] { "Ann Hill-Smith", "Cara Diaz" }, group.users.Select(u => u.fullName));
        // The edited member keeps its ID, signature and privilege, so it was matched to the
        // existing user rather than created again.
        Assert.Equal(ann.ID, group.users[0].ID);
        Assert.True(group.users[0].HasSignature);
        Assert.Equal(UserObject.UserPrivilege.Administrator, group.users[0].PrivilegeLevel);
        // The removed member is retired as the group's only inactive user.
        Assert.False(Assert.Single(group.inactiveUsers).isActive);
        string users = host.Run($"show {W}/userList");
        Assert.Contains("Cara Diaz", users);
        Assert.DoesNotContain("Ben Ngata", users);
    }

    [Fact]
    public void OnlyTheOwnerGroupDeletesAWorkgroupOnTheSecondClick()
    {
        using var host = OpenSettings("ann.hill@example.com", "calibrate1", "north-field");
        const string D = W + "/WorkgroupDialog";
        string dialog = host.Run($"click {W}/editWorkgroup\nshow {D}");
        // For a user outside the owner group, the dialog shows an owner-only label in place of the
        // delete button.
        Assert.DoesNotContain("deleteWorkgroup", dialog);
        Assert.Contains("ownerNoDeleteLabel", dialog);

        host.Run($"click {D}/cancelCreation\nclick Canvas/Toolbar/LogOut");
        host.SignIn("eve.irwin@example.com", "calibrate3");
        host.Run("click Canvas/Toolbar/SettingsPanel");
        // The owner account lands on its own group, and that group's dialog offers no delete
        // either.
        Assert.Contains("selectedWorkgroup \"E&I Head Office\"", host.Run($"show {W}/selectedWorkgroup"));
        dialog = host.Run($"click {W}/editWorkgroup\nshow {D}");
        Assert.Contains("workgroupName [input \"E&I\"]", dialog);
        Assert.DoesNotContain("deleteWorkgroup", dialog);

        // From the owner account, another group's delete button arms on the first click, cancel
        // disarms it, and the next click arms it again.
        host.Run($"click {D}/cancelCreation\nclick {W}/workgroupList/workgroup(Clone)#2\nclick {W}/editWorkgroup\nclick {D}/deleteWorkgroup\nclick {D}/cancelDeleteButton\nclick {D}/deleteWorkgroup");
        Assert.Contains("CONFIRM DELETE", host.Run($"show {D}"));
        Assert.True(InspecRealm.instance.CurrentRealm.Find<UserGroup>("north-field").isActive);
        host.Run($"click {D}/deleteWorkgroup");
        // The second click deactivates the group and drops it from the list.
        Assert.False(InspecRealm.instance.CurrentRealm.Find<UserGroup>("north-field").isActive);
        Assert.DoesNotContain("North Field Services", host.Run($"show {W}/workgroupList"));
    }

    [Fact]
    public void APasswordResetNeedsTheMailedTokenAndALongMatchingPassword()
    {
        using var host = new TestHost();
        const string R = "ResetPassword/Desktop/panelSendToken", P = "ResetPassword/Desktop/panelResetPassword";
        // A wrong token is refused, and the new-password panel stays hidden.
        host.Run($"click Login/resetPassword\ntype {R}/emailAddress ben.ngata@example.com\nclick {R}/resetPasswordButton\n" +
            $"type {R}/continueWithTokenCanvas/tokenInput WRONG\nclick {R}/continueWithTokenCanvas/continueWithToken");
        Assert.Contains("pleaseCheckToken \"PLEASE CHECK THE TOKEN\"", host.Run($"show {R}"));
        Assert.Contains("panelResetPassword (hidden)", host.Run("show ResetPassword"));

        // The real token is read from the realm file through a separate Realm instance.
        string token = Realm.GetInstance(host.settings.RealmFile).All<UserObject>().First(u => u.firstName == "Ben").ResetToken;
        // "secret" has six characters, one short of the seven-character minimum.
        host.Run($"type {R}/continueWithTokenCanvas/tokenInput {token}\nclick {R}/continueWithTokenCanvas/continueWithToken\n" +
            $"type {P}/newPaswordSet secret\ntype {P}/newPasswordSetConfirm secret\nclick {P}/setNewPassword");
        Assert.Contains("PLEASE USE A PASSWORD 7 OR MORE CHARACTERS LONG", host.Run($"show {P}"));
        // "secret77" meets the length rule but no longer matches the confirm field.
        host.Run($"type {P}/newPaswordSet secret77\nclick {P}/setNewPassword");
        Assert.Contains("PASSWORDS NEED TO MATCH", host.Run($"show {P}"));

        // Once the pair matches, signIn is clicked without typing. The user that signs in is the
        // one whose password was reset, and the token is cleared.
        host.Run($"type {P}/newPasswordSetConfirm secret77\nclick {P}/setNewPassword\nwait 0.1\nclick Login/signIn\nwait 0.1");
        Assert.Equal("Ben", InspecRealm.instance.GetUser().firstName);
        Assert.Null(InspecRealm.instance.GetUser().ResetToken);
    }

    [Fact]
    public void AnExpiredResetTokenIsRefusedBeforeANewPasswordIsAsked()
    {
        using var host = new TestHost();
        const string R = "ResetPassword/Desktop/panelSendToken";
        host.Run($"click Login/resetPassword\ntype {R}/emailAddress ben.ngata@example.com\nclick {R}/resetPasswordButton\nwait 0.1");
        Realm realm = Realm.GetInstance(host.settings.RealmFile);
        UserObject ben = realm.All<UserObject>().First(u => u.firstName == "Ben");
        // Moves the expiry a minute into the past, so a correct token must still be refused before
        // the password panel opens.
        realm.Write(() => ben.ResetTokenExpiration = System.DateTimeOffset.UtcNow.AddMinutes(-1));
        host.Run($"type {R}/continueWithTokenCanvas/tokenInput {ben.ResetToken}\nclick {R}/continueWithTokenCanvas/continueWithToken");
        Assert.Contains("pleaseCheckToken \"PLEASE CHECK THE TOKEN\"", host.Run($"show {R}"));
        Assert.Contains("panelResetPassword (hidden)", host.Run("show ResetPassword"));
    }
}

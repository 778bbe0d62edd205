using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Realms;
using Xunit;

public class UsersTests
{
    const string W = "Settings/Workgroups";

    static TestHost OpenSettings(string email, string password, string group = null)
    {
        var host = new TestHost();
        host.SignIn(email, password);
        host.Run("click Canvas/Toolbar/SettingsPanel");
        if (group != null)
        {
            int row = InspecRealm.instance.CurrentRealm.All<UserGroup>().AsEnumerable().Where(g => g.isActive)
                .OrderBy(g => g.workgroupName).ToList().FindIndex(g => g.identifier == group) + 1;
            host.Run($"click {W}/workgroupList/workgroup(Clone)#{row}");
        }
        return host;
    }

    [Fact]
    public void ACalibrationsTestGearBecomesTheConductorsLastUsedFiveNewestFirst()
    {
        using var host = new TestHost();
        host.SignIn();
        Realm realm = InspecRealm.instance.CurrentRealm;
        foreach (string[] names in new[] { new[] { "A", "B", "C" }, new[] { "D", "E", "F" }, new[] { "D" } })
        {
            var gear = new TestGearDataObject();
            realm.Write(() =>
            {
                realm.Add(gear);
                foreach (string name in names)
                    gear.usedTestGear.Add(new StringRealmObject { value = name });
            });
            InspecRealm.instance.UpdateUserTestEquipment(gear.usedTestGear);
        }
        Assert.Equal(new[] { "D", "F", "E", "C", "B" }, InspecRealm.instance.GetUser().LastUsedTestGears.Select(g => g.value));
    }
}

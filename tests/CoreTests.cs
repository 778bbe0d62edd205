/*
 * xUnit tests cover sign-in, the context toolbar and its per-option parameters through the shared
 * Constants.instance.contextOptions. Sign-in is checked against both the login message and a
 * counter hooked to Constants.onLogin. Save gating works by registering and removing problem IDs
 * with signed parameters, and the attach badge is checked by its count text and visibility.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Xunit;
using Option = ContextOptions.ContextOption;

public class CoreTests
{
    [Fact]
    public void SignInRefusesAWrongPasswordThenOpensTheMainScreen()
    {
        using var host = new TestHost();
        int logins = 0;
        // Counts how many times the login event fires, so a refused password can be shown not to
        // trigger it.
        Constants.onLogin += () => logins++;

        host.SignIn(password: "not-it");
        Assert.Contains("message \"THE E-MAIL OR PASSWORD IS NOT RECOGNISED\"", host.Run("show Canvas/Panels/Login"));
        Assert.Equal(0, logins);

        host.SignIn();
        string screen = host.Run("show Canvas");
        Assert.Contains("title \"HOME\"", screen);
        Assert.Contains("Login (hidden)", screen);
        Assert.Equal(1, logins);
        Assert.Equal("Ann", InspecRealm.instance.GetUser().firstName);
    }

    [Fact]
    public void TheToolbarShowsTheOpenPanelsOptionsAndRoutesAClickToIt()
    {
        using var host = new TestHost();
        // Before sign-in the toolbar holds no buttons; after it, LogOut appears while Save does
        // not.
        Assert.DoesNotContain("[button]", host.Run("show Canvas/Toolbar"));
        host.SignIn();

        string toolbar = host.Run("show Canvas/Toolbar");
        Assert.Contains("LogOut [button]", toolbar);
        Assert.DoesNotContain("SaveChanges", toolbar);

        host.Run("click Canvas/Toolbar/LogOut");
        Assert.Contains("title \"SIGN IN\"", host.Run("show Canvas/Header"));
        Assert.Contains("Home (hidden)", host.Run("show Canvas/Panels"));
    }

    [Fact]
    public void SaveIsBlockedWhileProblemsAreRegistered()
    {
        using var host = new TestHost();
        ContextOptions toolbar = Constants.instance.contextOptions;
        Button save = toolbar.ContextsOptionsByBase[Option.SaveChanges].GetComponent<Button>();

        // A positive value registers a problem ID and its negative removes it. Trace: +3 and +4,
        // then -3 leaves {4}, so Save stays blocked; -4 empties the set and Save is usable again.
        toolbar.UpdateContextButtonWithCustomParameter(Option.SaveChanges, 3);
        toolbar.UpdateContextButtonWithCustomParameter(Option.SaveChanges, 4);
        toolbar.UpdateContextButtonWithCustomParameter(Option.SaveChanges, -3);
        Assert.False(save.interactable);
        toolbar.UpdateContextButtonWithCustomParameter(Option.SaveChanges, -4);
        Assert.True(save.interactable);
        toolbar.UpdateContextButtonWithCustomParameter(Option.SaveChanges, 5);
        toolbar.UpdateContextButtonWithCustomParameter(Option.SaveChanges, 9999);
        Assert.True(save.interactable);
    }

    [Fact]
    public void TheAttachBadgeFollowsItsParameter()
    {
        using var host = new TestHost();
        ContextOptions toolbar = Constants.instance.contextOptions;
        var attach = (ContextAttach)toolbar.ContextsOptionsByBase[Option.Attach];

        // A count of 2 shows the badge with "2", while 0 hides the badge base.
        toolbar.UpdateContextButtonWithCustomParameter(Option.Attach, 2);
        Assert.True(StandIn.Scene.Get<GameObject>(attach, "attachedItemsBase").activeSelf);
        Assert.Equal("2", StandIn.Scene.Get<TMP_Text>(attach, "numberOfAttachedItems").text);
        toolbar.UpdateContextButtonWithCustomParameter(Option.Attach, 0);
        Assert.False(StandIn.Scene.Get<GameObject>(attach, "attachedItemsBase").activeSelf);
    }
}

/*
 * Covers navigation from home to an instrument: picking a client, site, plant and instrument
 * updates SystemState's position, the bound asset and the toolbar's edit label, while Back undoes
 * one level per click. Also checks the plant's tag search and the connection panel's status text
 * and colour. Each test builds its own TestHost, signs in and drives it with scripts, reading
 * static state such as Constants.clientIdentifier and SystemState.boundAsset directly between
 * steps.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI.ProceduralImage;
using Xunit;

public class NavigationTests
{
    const string Plant = "Canvas/Panels/Plant";

    /// <summary>
    /// The trimmed line of the toolbar edit label, as in text "EDIT SITE".
    /// </summary>
    static string EditLabel(TestHost host) => host.Run("show Canvas/Toolbar/EditContext/text").Trim();

    [Fact]
    public void ChoosingAClientASiteAndAPlantMovesTheEditLabel()
    {
        using var host = new TestHost();
        host.SignIn();

        host.Run("click \"Canvas/Panels/Home/clients/Harbour Dairy\"");
        Assert.Equal("Harbour Dairy", Constants.clientIdentifier);
        // The chosen client's tile gets a border width of 5.
        Assert.Equal(5, Object.FindObjectOfType<UIClientSelector>().GetComponentInChildren<ProceduralImage>().BorderWidth);
        Assert.Contains("Harbour Dairy [button] \"Harbour Dairy\"", host.Run("show Canvas/Panels/Home/clients"));
        Assert.Contains("Boiler House \"Boiler House\"", host.Run("show Canvas/Panels/Home/sites/Northport/plants"));
        Assert.Equal("text \"EDIT CLIENT\"", EditLabel(host));

        host.Run("click Canvas/Panels/Home/sites/Northport");
        // Choosing a site moves the position but leaves the label on the client.
        Assert.Equal(SystemState.Position.Site, SystemState.position);
        Assert.Equal("text \"EDIT CLIENT\"", EditLabel(host));

        host.Run("click \"Canvas/Panels/Home/sites/Northport/plants/Milk Powder\"");
        Assert.Equal("text \"EDIT SITE\"", EditLabel(host));
        Assert.Contains("title \"MILK POWDER\"", host.Run("show Canvas/Header"));
        string plant = host.Run("show " + Plant + "/results");
        Assert.Contains("PT-101 [button]", plant);
        Assert.DoesNotContain("PS-301", plant);

        host.Run("click " + Plant + "/results/PT-101");
        Assert.Equal("text \"EDIT PLANT\"", EditLabel(host));

        // The edit button opens settings.
        Assert.Contains("title \"SETTINGS\"", host.Run("click Canvas/Toolbar/EditContext\nshow Canvas/Header"));
        host.Run("click Canvas/Toolbar/LogOut");
        host.SignIn("ben.ngata@example.com", "calibrate2");
        // A new sign-in starts the label at client level again.
        Assert.Equal("text \"EDIT CLIENT\"", EditLabel(host));
    }

    [Fact]
    public void APartialTagInAnotherCaseFindsTheInstrumentAndOpensItsActionMenu()
    {
        using var host = new TestHost();
        host.SignIn();
        host.Run("click \"Canvas/Panels/Home/clients/Harbour Dairy\"\nclick \"Canvas/Panels/Home/sites/Northport/plants/Milk Powder\"");

        host.Run("type " + Plant + "/search zz-9");
        // A tag matching nothing shows the no-results message.
        Assert.Contains("noResults \"NO INSTRUMENT HAS A TAG LIKE THAT\"", host.Run("show " + Plant));
        host.Run("type " + Plant + "/search pt-1");
        // A lower-case partial tag still finds exactly one result.
        Assert.Equal(new[] { "PT-101" }, Object.FindObjectsOfType<UnityEngine.UI.Button>()
            .Where(b => b.transform.parent.name == "results").Select(b => b.name));

        host.Run("click " + Plant + "/results/PT-101");
        string screen = host.Run("show " + Plant);
        Assert.Contains("overTitle \"PT-101\"", screen);
        Assert.Contains("noCalibrations \"NO CALIBRATIONS YET\"", screen);
        // Once an instrument is open the search keeps its text but is disabled.
        Assert.Contains("search [input \"pt-1\"] (off)", screen);
        Assert.Equal("PT-101", SystemState.boundAsset.tagIdentifier);

        host.Run("click " + Plant + "/actionMenu/menu/addCalibration");
        // Opening the add-calibration area keeps the action buttons fully opaque and hides the
        // menu.
        Assert.Equal(1, MainScene.actionButtons.GetComponent<CanvasGroup>().alpha);
        Assert.Contains("menu (hidden)", host.Run("show " + Plant + "/actionMenu"));
    }

    [Fact]
    public void BackStepsOutOfTheAreaThenDeselectsTheInstrumentThenLeavesThePlantAndAnotherPlantStartsAnEmptySearch()
    {
        using var host = new TestHost();
        host.SignIn();
        host.Open("Harbour Dairy", "Northport", "Milk Powder", "PT-101");
        int deselected = 0;
        // Counts deselect events so the test can check the second Back raises exactly one.
        PlantPanel.ViewDeselected += () => deselected++;

        // The first Back only closes the area; the instrument stays bound.
        host.Run("click " + Plant + "/actionMenu/menu/addCalibration\nclick Canvas/Toolbar/Back");
        Assert.Contains("addCalibrationArea (hidden)", host.Run("show " + Plant + "/actionMenu"));
        Assert.NotNull(SystemState.boundAsset);

        // The second Back unbinds the instrument and re-enables the search with its tag kept.
        host.Run("click Canvas/Toolbar/Back");
        string screen = host.Run("show " + Plant);
        Assert.Contains("overTitle (hidden)", screen);
        Assert.Contains("menu (hidden)", screen);
        Assert.Contains("search [input \"PT-101\"]\n", screen);
        Assert.Null(SystemState.boundAsset);
        Assert.Equal(1, deselected);
        Assert.Equal("text \"EDIT SITE\"", EditLabel(host));

        host.Run("click Canvas/Toolbar/Back");
        Assert.Contains("title \"HOME\"", host.Run("show Canvas/Header"));

        // Another plant starts with an empty search listing its own instruments.
        screen = host.Run("click \"Canvas/Panels/Home/sites/Northport/plants/Boiler House\"\nshow " + Plant);
        Assert.Contains("search [input \"\"]", screen);
        Assert.Contains("PS-301 [button]", screen);
    }

    [Fact]
    public void AToolbarEnabledAgainStepsBackOnceAndADestroyedEditButtonNoLongerFollowsThePosition()
    {
        using var host = new TestHost();
        host.SignIn();
        host.Open("Harbour Dairy", "Northport", "Milk Powder", "PT-101");
        GameObject toolbar = Object.FindObjectOfType<ContextOptions>().gameObject;
        toolbar.SetActive(false);
        // Disabling and enabling the toolbar must not make one Back click step back twice.
        toolbar.SetActive(true);

        host.Run("click " + Plant + "/actionMenu/menu/addCalibration\nclick Canvas/Toolbar/Back");
        Assert.Contains("addCalibrationArea (hidden)", host.Run("show " + Plant + "/actionMenu"));
        Assert.NotNull(SystemState.boundAsset);

        var edit = Object.FindObjectOfType<ContextButtonEdit>();
        var label = StandIn.Scene.Get<TMPro.TMP_Text>(edit, "text");
        // The label is read before its button is destroyed, so later position changes must leave
        // it as it was.
        Object.DestroyImmediate(edit.gameObject);
        SystemState.UpdatePosition(SystemState.Position.Site, true);
        Assert.Equal("EDIT PLANT", label.text);
    }

    static string Connection(TestHost host)
    {
        host.SignIn();
        return host.Run("click Canvas/Toolbar/Connection\nshow Canvas/Panels/Connection");
    }

    [Fact]
    public void TheConnectionScreenShowsTheServersStatusInItsColour()
    {
        using (var idle = new TestHost())
            Assert.Contains("status \"DISCONNECTED\"", Connection(idle));
        // Port 0 lets the system pick a free port; keeping it open makes the host's own use of it
        // fail.
        var taken = new TcpListener(IPAddress.Any, 0);
        taken.Start();
        int port = ((IPEndPoint)taken.LocalEndpoint).Port;
        using (var busy = new TestHost(tcpPort: port))
            Assert.Contains("status \"CONNECTION FAILED\"", Connection(busy));
        taken.Stop();

        using var host = new TestHost(tcpPort: port);
        // After the port is freed the host waits for a client.
        Assert.Contains("status \"CONNECTING\"", Connection(host));
        using (new TcpClient("localhost", port))
        {
            // A connected client turns the status to connected, shown green.
            Assert.Contains("status \"CONNECTED\"", host.Run("wait 0.1\nshow Canvas/Panels/Connection"));
            Assert.Equal(new Color(.2f, .7f, .3f), Object.FindObjectOfType<ConnectionPanel>().GetComponentInChildren<TMPro.TMP_Text>().color);
        }
        // When the client is disposed the status returns to waiting.
        Assert.Contains("status \"CONNECTING\"", host.Run("wait 0.1\nshow Canvas/Panels/Connection"));
    }
}

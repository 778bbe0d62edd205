// The way from the home screen to an instrument: the client list with each client's sites and
// their plants, the plant screen's tag search, the tag's over-title and the action menu (its
// history, its add-calibration area and its modify area); the connection status asset.
using System.Collections.Generic;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;
using Option = ContextOptions.ContextOption;

public static partial class MainScene
{
    /// <summary>
    /// Builds three pieces in order: the client selector under the home panel, the Plant panel with
    /// its search and action menu, and the connection status asset for the ConnectionPanel under
    /// panels. History reads actionButtons, which is set only inside the action menu's callback
    /// here, so History can find the menu only after this method has run.
    /// </summary>
    static partial void Navigation(UIPanel home)
    {
        Transform sites = null;
        Scene.Add<UIClientSelector>("clients", home.transform, c =>
        {
            // The sites list is a child of the home panel, not of the selector, and is the
            // selector's build point for site entries.
            sites = Child<Transform>("sites", home.transform);
            Scene.Set(c, "siteBuildPoint", sites);
            // Each client entry is a single object that is its own button, label and backing. When
            // clicked it shows white text on dark blue; otherwise it shows black text on white.
            Scene.Set(c, "clientPrefab", Scene.Prefab<CreateClientClickable>("client", e =>
            {
                e.button = e.gameObject.AddComponent<Button>();
                e.text = e.gameObject.AddComponent<TextMeshProUGUI>();
                Scene.Set(e, "colorBackingClicked", new Color(.05f, .2f, .4f));
                Scene.Set(e, "colorBackingNotClicked", Color.white);
                Scene.Set(e, "colorTextClicked", Color.white);
                Scene.Set(e, "colorTextNotClicked", Color.black);
                Scene.Set(e, "backing", e.gameObject.AddComponent<ProceduralImage>());
                e.deleteButton = Child<Transform>("delete", e.transform).gameObject.AddComponent<Button>();
                e.deleteButton.gameObject.SetActive(false);
            }));
            Scene.Set(c, "sitePrefab", Scene.Prefab<UISiteSelector>("site", s =>
            {
                s.siteName = s.gameObject.AddComponent<TextMeshProUGUI>();
                // Each site builds its plant entries under its own plants child, from the plant
                // prefab nested in the site prefab.
                Scene.Set(s, "plantSelectorBuildPoint", Child<Transform>("plants", s.transform));
                s.plantSelectorPrefab = Scene.Prefab<UIPlantSelector>("plant", p => p.plantName = p.gameObject.AddComponent<TextMeshProUGUI>());
            }));
        });

        Panel<PlantPanel>("Plant", "PLANT", p =>
        {
            Scene.Set(p, "search", Scene.Add<TMP_InputField>("search", p.transform));
            var results = Child<Transform>("results", p.transform).gameObject.AddComponent<CanvasGroup>();
            Scene.Set(p, "results", results);
            Scene.Set(p, "tagPrefab", Scene.Prefab<Button>("tag", b => b.gameObject.AddComponent<TextMeshProUGUI>()));
            Scene.Set(p, "noResults", Text(Child<Transform>("noResults", p.transform), "NO INSTRUMENT HAS A TAG LIKE THAT").gameObject);
            var overTitle = Scene.Add<UITagSearchOvertitle>("overTitle", p.transform, o =>
            {
                var group = o.gameObject.AddComponent<CanvasGroup>();
                // The over-title starts with its canvas group disabled.
                Util.EnableCanvasGroup(group, false);
                Scene.Set(o, "canvasGroup", group);
                Scene.Set(o, "overTitle", o.gameObject.AddComponent<TextMeshProUGUI>());
            });
            // One over-title object is shared: the Plant panel and the action menu both receive
            // this same instance.
            Scene.Set(p, "overTitle", overTitle);
            Scene.Set(p, "actionMenu", Scene.Add<UIActionMenu>("actionMenu", p.transform, m =>
            {
                // The calibration screen's own data object is the scene's one; no copy of its
                // views may join the scene here.
                Scene.MarkPrefab(typeof(UIActionMenu), "addCalibrationData");
                Transform menu = Child<Transform>("menu", m.transform);
                Transform calibrate = Child<Transform>("addCalibrationArea", m.transform);
                Transform modify = Child<Transform>("modifyArea", m.transform);
                // Stored in the shared static so that History can climb from the add-calibration
                // area up to this UIActionMenu.
                actionButtons = calibrate;
                Scene.Set(m, "self", menu.gameObject.AddComponent<CanvasGroup>());
                Scene.Set(m, "instrumentCalibration", calibrate.gameObject.AddComponent<CanvasGroup>());
                Scene.Set(m, "instrumentModify", modify.gameObject.AddComponent<CanvasGroup>());
                Scene.Set(m, "modifyAssetData", modify.gameObject.AddComponent<UIModifyAssetData>());
                // Both open buttons only switch the captured Plant panel's action-menu state, to
                // showCal or showModify.
                Scene.Set(m, "instrumentCalibrationOpen", Button("addCalibration", menu, () => p.SetActionMenuState(PlantPanel.ActionMenuState.showCal)));
                Scene.Set(m, "instrumentModifyOpen", Button("modify", menu, () => p.SetActionMenuState(PlantPanel.ActionMenuState.showModify)));
                Scene.Set(m, "plantPanel", p);
                Scene.Set(m, "overTitle", overTitle);
                // Marked before the Add call that creates the history, as addCalibrationData is
                // above. History fills calibrationSets with the card prefab later.
                Scene.MarkPrefab(typeof(UIActionMenuPreviousCalibrations), "calibrationSets");
                Scene.Set(m, "previousCalibrations", Scene.Add<UIActionMenuPreviousCalibrations>("history", menu, h =>
                {
                    Scene.Set(h, "buildPoint", Child<Transform>("list", h.transform).gameObject);
                    Scene.Set(h, "noCalibrations", Text(Child<Transform>("noCalibrations", h.transform), "NO CALIBRATIONS YET").gameObject.AddComponent<CanvasGroup>());
                }));
            }));
        }, Option.Back, Option.EditContext, Option.Home, Option.LogOut);

        var statuses = ScriptableObject.CreateInstance<ConnectionStatusTypes>();
        var details = new Dictionary<ConnectionStatusTypes.ConnectionStatus, ConnectionStatusTypes.ConnectionStatusDetail>();
        // Assigns through the indexer, so calling it twice for one status keeps the later text and
        // colour.
        void Status(ConnectionStatusTypes.ConnectionStatus status, string text, Color color) =>
            details[status] = new ConnectionStatusTypes.ConnectionStatusDetail { textDescriptor = text, statusColor = color };
        // Each of the four statuses gets an upper-case label and a colour: grey, red, amber or
        // green.
        Status(ConnectionStatusTypes.ConnectionStatus.disconnected, "DISCONNECTED", new Color(.5f, .5f, .5f));
        Status(ConnectionStatusTypes.ConnectionStatus.failed, "CONNECTION FAILED", new Color(.85f, .2f, .2f));
        Status(ConnectionStatusTypes.ConnectionStatus.attemptingConnection, "CONNECTING", new Color(.95f, .7f, .1f));
        Status(ConnectionStatusTypes.ConnectionStatus.connected, "CONNECTED", new Color(.2f, .7f, .3f));
        Scene.Set(statuses, "connectionDetailByStatus", details);
        // The asset goes to the ConnectionPanel that GetComponentInChildren returns from under
        // panels.
        Scene.Set(panels.GetComponentInChildren<ConnectionPanel>(), "statusTypes", statuses);
    }
}

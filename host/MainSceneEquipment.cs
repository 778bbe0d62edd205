// The Settings screen's equipment codes and client profile pages with their dialogs, the client
// branding asset (Resources/ClientDecal) and the client import progress overlay.
using System;
using System.Linq;
using System.Reflection;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;

public static partial class MainScene
{
    static partial void Equipment(UIPanel settings)
    {
        var codes = Scene.Add<SettingsPanelEquipmentCodes>("EquipmentCodes", settings.transform, s =>
        {
            s.gameObject.SetActive(false);
            Scene.Set(s, "itemPrefab", Item("code"));
            Scene.Set(s, "equipmentDialog", Scene.Add<CreateEquipmentDialog>("CreateEquipmentDialog", s.transform, d =>
            {
                d.gameObject.SetActive(false);
                Scene.Set(d, "equipmentCodes", s);
                Fields(d, "title", "equipmentCode", "itemDescription", "calibrationCount", "calibrationType",
                    "createButton/createSave", "deleteButton/deleteButtonText", "cancelDeleteButton", "cancelButton");
                // The dropdown index is cast to CalibrationModesTypes, so the options follow its order.
                d.calibrationType.AddOptions(Enum.GetValues(typeof(CalibrationModesTypes)).Cast<Enum>().Select(Util.EnumToReadableName).ToList());
            }));
        });
        var profile = Scene.Add<SettingsPanelClientProfile>("ClientProfile", settings.transform, s =>
        {
            s.gameObject.SetActive(false);
            Fields(s, "clientName", "backing/logo");
            Scene.Set(s, "itemPrefab", Item("asset"));
            Scene.Set(s, "assetDialog", Scene.Add<CreateTestAssetDialog>("CreateTestAssetDialog", s.transform, d =>
            {
                d.gameObject.SetActive(false);
                Scene.Set(d, "profilePanel", s);
                Fields(d, "title", "assetValue", "serialNumber", "calibrationExpiry",
                    "createButton/createSave", "deleteButton/deleteButtonText", "cancelDeleteButton", "cancelButton");
            }));
        });
        // The page tabs: each shows its page, hides the other and reloads the current client's data.
        Button("equipmentCodesTab", settings.transform, () => { profile.Show(false); codes.Show(); codes.OnOpen(); });
        Button("clientProfileTab", settings.transform, () => { codes.Show(false); profile.Show(); profile.OnOpen(); });

        Scene.Add<ClientImportProgress>("ImportProgress", canvas, p =>
        {
            Scene.Set(p, "entire", p.gameObject.AddComponent<CanvasGroup>());
            Fields(p, "progress", "image");
            Scene.Get<ProceduralImage>(p, "image").type = Image.Type.Filled;
        });

        // Bundled branding for the sample users' workgroup; clients without an entry use the logo
        // kept from S3.
        var decal = ScriptableObject.CreateInstance<ClientDisplayResource>();
        var logo = Sprite.Create(new Texture2D(16, 16), new Rect(0, 0, 16, 16), new Vector2(0.5f, 0.5f));
        decal.clientDecalsByID["north-field"] = new ClientDisplayResource.ClientDisplayInfomation
        {
            companyLogo = logo,
            companyLogoPDFReady = logo,
            companyPrimary = new Color(0.05f, 0.2f, 0.4f),
            companyColorSecondary = Color.white,
        };
        Scene.Register("ClientDecal", decal);
    }

    /// <summary>
    /// A list row template: a button with its label.
    /// </summary>
    static Button Item(string name) => Scene.Prefab<TextMeshProUGUI>(name, t => t.gameObject.AddComponent<Button>()).GetComponent<Button>();

    /// <summary>
    /// The owner's reference fields as children in reading order; "a/b" puts b inside a.
    /// </summary>
    static void Fields(Component owner, params string[] paths)
    {
        foreach (string path in paths)
        {
            Transform parent = owner.transform;
            foreach (string name in path.Split('/'))
            {
                Type type = null;
                for (Type t = owner.GetType(); type == null; t = t.BaseType)
                    type = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)?.FieldType;
                var go = new GameObject(name);
                go.transform.SetParent(parent, false);
                Scene.Set(owner, name, go.AddComponent(type == typeof(TMP_Text) ? typeof(TextMeshProUGUI) : type));
                parent = go.transform;
            }
        }
    }
}

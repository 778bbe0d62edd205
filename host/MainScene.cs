// The one scene: the objects and components that it holds, the values that the inspector would
// set and the fields that hold prefabs. The engine stand-in fills every other empty reference.
// Each part of the program adds its panels in a MainScene*.cs file of its own.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.spacepuppygames.PDFSimplePrinter;
using StandIn;
using StandIn.S3;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Option = ContextOptions.ContextOption;

public static partial class MainScene
{
    static S3Server s3;
    static Settings settings;
    static Transform canvas;
    static Transform panels;
    /// <summary>
    /// The action menu's add-calibration area, set by Navigation: the buttons that start work on
    /// the selected instrument (a calibration, a check sheet, a PDF certificate) go here.
    /// </summary>
    public static Transform actionButtons;
    static PDFCreator pdfCreator;
    static ContextOptions toolbar;

    public static void Build(Settings s)
    {
        settings = s;
        Scene.DataPath = s.DataFolder;
        PDFPrinter.SpoolFolder = s.SpoolFolder;
        Constants.mobileBuild = s.MobileBuild;
        Scene.Platform = s.MobileBuild ? RuntimePlatform.IPhonePlayer : RuntimePlatform.WindowsPlayer;
        Seed("SampleAccounts.json", Path.Combine(s.DataFolder, "accounts.json"));
        Seed("SampleData.json", s.RealmFile);
        string endpoint = s.S3Endpoint;
        if (string.IsNullOrEmpty(endpoint))
        {
            s3?.Dispose();
            s3 = new S3Server();
            string folder = Path.Combine(s.DataFolder, "s3");
            Directory.CreateDirectory(Path.Combine(folder, s.S3Bucket));
            endpoint = s3.Start(folder);
        }

        // Everything is made inside one build step, as a scene loads: every reference is set
        // before the first Awake runs.
        Scene.Add<Canvas>("Canvas", null, c =>
        {
            canvas = c.transform;
            Layout();
            var header = Scene.Add<ContextFramingWindow>("Header", canvas, f => f.systemState = Scene.Add<SystemState>("State", f.transform));
            Scene.Add<ContextTarget>("Panels", canvas, t =>
            {
                panels = t.transform;
                toolbar = Toolbar(header, t);
                Services(endpoint);
                var home = Panel<UIPanel>("Home", "HOME", Option.EditContext, Option.Home, Option.BulkFileManager, Option.SettingsPanel, Option.Connection, Option.LogOut);
                var settingsPanel = Panel<UIPanel>("Settings", "SETTINGS", Option.Home, Option.LogOut);
                var files = Panel<CreateFilesPanel>("Files", "FILES", Option.Home, Option.LogOut);
                t.screensByOption[Option.Home] = home;
                t.screensByOption[Option.SettingsPanel] = t.screensByOption[Option.EditContext] = settingsPanel;
                t.screensByOption[Option.BulkFileManager] = files;
                t.screensByOption[Option.Connection] = Panel<ConnectionPanel>("Connection", "CONNECTION",
                    p => p.TCPServer = Scene.Add<UnityTCPServer>("TCPServer", p.transform, s => s.port = settings.TcpPort), Option.Home, Option.LogOut);
                t.screensByOption[Option.LogOut] = t.startPanel = Panel<LoginPanel>("Login", "SIGN IN");
                // Each part of the program adds its objects here, in its own MainScene*.cs file.
                Navigation(home);
                Calibrations();
                CheckSheets();
                Attachments();
                Pdfs();
                History();
                Projects(files);
                Export(files);
                Users(settingsPanel);
                Equipment(settingsPanel);
            });
            Scene.Add<ToastPanel>("Toast", canvas, p => Scene.Set(p, "canvasGroup", p.gameObject.AddComponent<CanvasGroup>()));
            Scene.Add<ModalPanel>("Modal", canvas, p => Scene.Set(p, "canvasGroup", p.gameObject.AddComponent<CanvasGroup>()));
        });
        Scene.Frame();
    }

    static partial void Navigation(UIPanel home);
    static partial void Calibrations();
    static partial void CheckSheets();
    static partial void Attachments();
    static partial void Pdfs();
    static partial void History();
    static partial void Projects(CreateFilesPanel files);
    static partial void Export(CreateFilesPanel files);
    static partial void Users(UIPanel settings);
    static partial void Equipment(UIPanel settings);

    public static void Stop()
    {
        s3?.Dispose();
        s3 = null;
    }

    /// <summary>
    /// The sample data stands in for the server's: a new file starts as a copy of it.
    /// </summary>
    static void Seed(string sample, string path)
    {
        if (!File.Exists(path))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.Copy(Path.Combine(AppContext.BaseDirectory, sample), path);
        }
    }

    static void Services(string endpoint)
    {
        Transform services = new GameObject("Services").transform;
        Scene.Add<Constants>("Constants", services, c =>
        {
            c.contextOptions = toolbar;
            c.pdfCreator = pdfCreator = Scene.Add<PDFCreator>("PDFCreator", services);
        });
        Scene.Add<InspecRealm>("Realm", services, r =>
        {
            r.appId = "calibration-records";
            r.realmPath = settings.RealmFile;
        });
        Scene.Add<AWSBucket>("Bucket", services, b =>
        {
            b.serviceURL = endpoint;
            b.bucketName = settings.S3Bucket;
            b.identityPoolId = "us-east-1:00000000-0000-0000-0000-000000000000";
        });
    }

    static void Layout()
    {
        // A 4:3 picture fitted to its width, kept no higher than its frame.
        var frame = Rect("Preview", canvas, 400, 200);
        Scene.Add<AspectRatioMaxHeight>("Picture", frame, a =>
        {
            a.GetComponent<AspectRatioFitter>().aspectRatio = 400f / 300;
            ((RectTransform)a.transform).sizeDelta = new Vector2(400, 300);
            Scene.Set(a, "rectTransform1", a.transform);
            Scene.Set(a, "rectTransform2", frame);
        });
    }

    /// <summary>
    /// One toolbar button per option; the editor's Gather fills the option map from them.
    /// </summary>
    static ContextOptions Toolbar(ContextFramingWindow header, ContextTarget target)
    {
        return Scene.Add<ContextOptions>("Toolbar", canvas, o =>
        {
            o.framingWindow = header;
            o.contextTarget = target;
            foreach (Option option in Enum.GetValues(typeof(Option)))
            {
                if (option == Option._defunct)
                    continue;
                Type type = option == Option.SaveChanges ? typeof(ContextSave)
                    : option == Option.Attach ? typeof(ContextAttach)
                    : option == Option.Finalize ? typeof(ContextSignCalibrationButton)
                    : option == Option.EditContext ? typeof(ContextButtonEdit) : typeof(ContextButton);
                var go = new GameObject(option.ToString());
                go.transform.SetParent(o.transform, false);
                var button = (ContextButton)go.AddComponent(type);
                button.OptionType = option;
                button.button = go.AddComponent<Button>();
                if (option == Option.Finalize)
                    Scene.Set(button, "label", Text("label", go.transform, "FINALIZE"));
                if (option == Option.Attach)
                {
                    // The count sits on the badge, which hides with no items.
                    var badge = Child<Transform>("attachedItemsBase", go.transform);
                    Scene.Set(button, "attachedItemsBase", badge.gameObject);
                    Scene.Set(button, "numberOfAttachedItems", Child<TextMeshProUGUI>("numberOfAttachedItems", badge));
                }
            }
            o.Gather();
        });
    }

    /// <summary>
    /// A panel with its own canvas group, the toolbar as its controller, a title and the
    /// toolbar options it shows.
    /// </summary>
    public static T Panel<T>(string name, string title, params Option[] options) where T : UIPanel => Panel<T>(name, title, null, options);

    public static T Panel<T>(string name, string title, Action<T> setup, params Option[] options) where T : UIPanel
    {
        return Scene.Add<T>(name, panels, p =>
        {
            p.canvasGroup = p.gameObject.AddComponent<CanvasGroup>();
            p.controller = toolbar;
            p.ModalTitle = title;
            p.contextOptions = Options(options);
            setup?.Invoke(p);
        });
    }

    public static List<ContextOptions.ContextOptionAvailablility> Options(params Option[] options)
    {
        return options.Select(o => new ContextOptions.ContextOptionAvailablility(o)
        {
            availability = ContextOptions.ContextOptionAvailablility.Availability.always
        }).ToList();
    }

    /// <summary>
    /// A button wired as an inspector OnClick would be.
    /// </summary>
    public static Button Button(string name, Transform parent, UnityEngine.Events.UnityAction onClick)
    {
        var button = Child<Button>(name, parent);
        button.onClick.AddPersistentListener(onClick);
        return button;
    }

    /// <summary>
    /// A new child object carrying T (for Transform, the child's own).
    /// </summary>
    public static T Child<T>(string name, Transform parent) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>
    /// A child object showing the text.
    /// </summary>
    public static TMP_Text Text(string name, Transform parent, string text)
    {
        var label = Child<TextMeshProUGUI>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>
    /// The object itself shows the text.
    /// </summary>
    public static T Text<T>(T component, string text) where T : Component
    {
        component.gameObject.AddComponent<TextMeshProUGUI>().text = text;
        return component;
    }

    static RectTransform Rect(string name, Transform parent, float width, float height)
    {
        var rect = Child<RectTransform>(name, parent);
        rect.sizeDelta = new Vector2(width, height);
        return rect;
    }
}

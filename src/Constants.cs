using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Scene singleton with the shared paths, the current client and calibration state, and the
/// application-wide events. The events are plain fields that start empty, so Invoke never throws.
/// </summary>
public class Constants : MonoBehaviour
{
    public static Constants instance;
    public PDFCreator pdfCreator;
    public ContextOptions contextOptions;

    public static bool mobileBuild;
    public static string clientIdentifier;
    /// <summary>
    /// Name of the generic check sheet being written, stored as its sheetType.
    /// </summary>
    public static string runtimeWrite;
    public const string playerPrefsLogoVersionKey = "_logoVersion";

    /// <summary>
    /// Local mirror of the S3 client tree, under the data folder.
    /// </summary>
    public static string clientLocation => Path.Combine(Application.persistentDataPath, "Clients");
    public static string pdfLocation => Path.Combine(Application.persistentDataPath, "PDF");

    public static Action onLogin = () => { };
    public static Action onUIRefresh = () => { };
    public static Action onSave = () => { };
    public static Action InstrumentCalibrationsUpdated = () => { };
    public static Action controlUIUpdate = () => { };

    public static CalibrationModesTypes currentCalibrationMode;
    public static UIAddCalibrationReadWrite readWrite;
    public static bool AutofillOutputAsLeft;
    public static string inputValue;
    public static string outputValue;

    public enum UIUpdateOptions { SCADA, ControlValveLoop, LoopCheck, SightGauge }
    public static Dictionary<UIUpdateOptions, bool> uiStateByKey = new Dictionary<UIUpdateOptions, bool>();

    /// <summary>
    /// A freshly opened instrument starts with every optional column hidden.
    /// </summary>
    public static void SetUIStateAsEquipmentOpened()
    {
        foreach (UIUpdateOptions option in Enum.GetValues(typeof(UIUpdateOptions)))
        {
            uiStateByKey[option] = false;
        }
    }

    void Awake()
    {
        instance = this;
        SetUIStateAsEquipmentOpened();
    }
}

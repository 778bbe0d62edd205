using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared settings, paths, state and events.
/// </summary>
public class Constants : MonoBehaviour
{
    public static Constants instance;

    public PDFCreator pdfCreator;
    public ContextOptions contextOptions;

    public enum UIUpdateOptions { SCADA, ControlValveLoop, LoopCheck, SightGauge }

    public static Dictionary<UIUpdateOptions, bool> uiStateByKey = new Dictionary<UIUpdateOptions, bool>();

    public static CalibrationModesTypes currentCalibrationMode;
    public static UIAddCalibrationReadWrite readWrite;
    public static bool AutofillOutputAsLeft;
    public static bool mobileBuild;

    public static string clientLocation;
    public static string pdfLocation;
    public static string clientIdentifier;
    public static string inputValue;
    public static string outputValue;
    public static string runtimeWrite;
    public static string playerPrefsLogoVersionKey;

    public static Action controlUIUpdate = () => { };
    public static Action onUIRefresh = () => { };
    public static Action onSave = () => { };
    public static Action onLogin = () => { };
    public static Action InstrumentCalibrationsUpdated = () => { };

    public static void SetUIStateAsEquipmentOpened()
    {
        throw new NotImplementedException();
    }
}

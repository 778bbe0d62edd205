using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// bit complicated - it's a global scene object to put all subset interactions with calibration add view - think of it like a post table being added and populated to - - whereas read write
/// is like a data interface for outputting information from the calibration.. usually just for reading but also stuff like cycle counts? will probably end up having somewhat similar code.
/// Its normally attached to the controller
/// </summary>
public class UIAddCalibrationData : SerializedMonoBehaviour
{
    /// <summary>
    /// Per-mode equipment views are looked up in sets, which is keyed by calibration mode.
    /// </summary>
    public CalibrationModesTypes currentCalibrationMode;
    [SerializeField] TransmitterView transmitterView;
    [SerializeField] DigitalSwitchView digitalSwitchView;
    [SerializeField] ControlValveView controlValveView;
    [SerializeField] UIAddCalibrationReadWrite readWrite;
    [SerializeField] CanvasGroup self;
    private bool _revisitingCalibration;
    public bool revisitingCalibration
    {
        get => _revisitingCalibration;
        set => _revisitingCalibration = value;
    }

    public Dictionary<CalibrationModesTypes, UIAddCalibrationDataSet> sets = new Dictionary<CalibrationModesTypes, UIAddCalibrationDataSet>();
}


[Serializable]
public class UIAddCalibrationDataSet
{
    public EquipmentView equipmentView;
}

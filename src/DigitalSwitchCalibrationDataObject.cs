/*
 * Stores one digital-switch calibration record in Realm, joining shared base fields, the switch's
 * own settings and a list of per-row results read from the equipment view. The constructor that
 * takes a DigitalSwitchView fills the base fields and rows through Set, then copies the toggles
 * and radios. GetFieldValue returns any public property as text by name, and failCalibration folds
 * the row results into one flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MongoDB.Bson;
using Realms;
using UnityEngine;

[System.Serializable]
public class DigitalSwitchCalibrationDataObject : RealmObject, ICalibrationDataObject
{
    /// <summary>
    /// A new ObjectId is generated on construction, and Realm stores it as the _id key.
    /// </summary>
    [PrimaryKey, MapTo("_id")]
    public ObjectId ID { get; set; } = ObjectId.GenerateNewId();

    [MapTo("setLink")]
    public string linkingID
    {
        get;
        set;
    }

    public string GetHumanReadableCalibrationType => "Digital Switch";
    public CalibrationModesTypes GetCalibrationType => CalibrationModesTypes.digitalSwitch;
    /// <summary>
    /// Shared calibration fields live here, and Date reads its date instead of storing its own.
    /// </summary>
    public BaseCalibrationDataObject baseObject { get; set; } = new BaseCalibrationDataObject();

    public DateTimeOffset Date => baseObject.date;
    
    [MapTo("loopCheck")] public Boolean loopCheck { get; set; }
    [MapTo("normalState")] public string normalState { get; set; }
    [MapTo("failState")] public string failState { get; set; }
    [MapTo("instrumentAdjusted")] public bool instrumentAdjusted { get; set; }

    [MapTo("parentInstrument")] public InstrumentObject parentInstrument { get; set; }
    
    public IList<GraphRowDigitalSwitchDataObject> values { get; }

    [MapTo("isDeleted")] public bool isDeleted { get; set; } = false;

    [Preserve]
    public DigitalSwitchCalibrationDataObject()
    {
    }
    
    /// <summary>
    /// Fills baseObject from the view, then appends each row the view's graph yields after any rows
    /// already held.
    /// </summary>
    public void Set(EquipmentView ui) {
        Debug.LogError("Hits here");
        baseObject.Set(ui);
        foreach (var val in ui.graphCreation.ReadAsDigitalSwitchObject())
        {
            values.Add(val);
        }

    }

    public string GetFieldValue(string fieldName)
    {
        // Looks up a public instance property by name. A null value becomes the text "null", and
        // an unmatched name gives "-".
        var prop = GetType().GetProperty(fieldName, 
            System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
        if (fieldName.Equals("inputSignal"))
            return "-"; //inputSignal is stored within the child objects. Return blank string for this base method.

        if (prop != null)
        {
            var val = prop.GetValue(this);
            if (val == null)
            {
                return "null";
            }
            else
            {
                return val.ToString();
            }

        }
        else
        {
            Debug.Log("No property name found" +fieldName);
            if(fieldName.Equals("failCalibration"))
                return failCalibration.ToString();
            else
                return "-";
        }

    }

    /// <summary>
    /// True only when every row's foundPass is exactly the string "True". The loop stops at the
    /// first other row, so rows "True","False" give false, and an empty list gives true.
    /// </summary>
    public bool failCalibration
    {
        get {
            foreach (var val in values)
            {
                if (val.foundPass != "True")
                    return false;
            }

            return true;
        }
    }
    /// <summary>
    /// Set appends the rows read from the view, then values is assigned a fresh read of the same
    /// rows. The switch form's own ranges and type follow the shared base fields, and the toggles
    /// and radios are copied after them.
    /// </summary>
    public DigitalSwitchCalibrationDataObject(DigitalSwitchView ui)
    {
        Set(ui);
        baseObject.Set(ui);
        instrumentAdjusted = ui.instrumentAdjusted.isOn;
        loopCheck = ui.hmi.isOn;
        normalState = ui.normalRadio.currentValue;
        failState = ui.failRadio.currentValue;
        Debug.Log(this.instrumentAdjusted + " " + loopCheck);
        values = ui.graphCreation.ReadAsDigitalSwitchObject();
        Debug.LogError("Hits!!! here");

    }
}

/*
 * Holds one control valve calibration record stored by Realm, made up of a shared base record, a
 * set of flags and readings, and a list of graph rows. The view constructor fills it from a
 * ControlValveView in three steps. It runs Set, which fills the base record and appends graph
 * rows, then copies toggle states and parses text inputs, then assigns the rows read from the
 * graph. GetFieldValue lets callers read any property by name as text and falls back to three
 * names served by the base record. failCalibration sums up the rows' pass flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using MongoDB.Bson;
using System.Reflection;
using PropertyChanged;
using Paroxe.PdfRenderer;
using Realms;

[Serializable]
public class ControlValveCalibrationDataObject : RealmObject, ICalibrationDataObject, IDataObject, IExportableData
{
    public string GetHumanReadableCalibrationType { get => "Control Valve"; }
    public CalibrationModesTypes GetCalibrationType { get => CalibrationModesTypes.controlValve; }

    /// <summary>
    /// Created with each instance so Date and the fallbacks in GetFieldValue have a base record to
    /// read from; the view constructor fills it.
    /// </summary>
    [MapTo("baseObject")]
    [DoNotNotify]
    public BaseCalibrationDataObject baseObject { get; set; } = new BaseCalibrationDataObject();

    public DateTimeOffset Date { get => baseObject.date; }
    /// <summary>
    /// Each new instance generates a fresh ObjectId, which serves as the Realm primary key.
    /// </summary>
    [MapTo("_id")]
    [PrimaryKey]
    [DoNotNotify]
    public ObjectId ID { get; set; } = ObjectId.GenerateNewId();


    /// <summary>
    /// MapTo sets the stored field name, so renaming the property keeps stored data while changing
    /// the string does not; here linkingID is stored as "setLink".
    /// </summary>
    [MapTo("setLink")]
    [DoNotNotify]
    public string linkingID { get; set; } = null;

    [MapTo("zeroAdjusted")]
    [DoNotNotify]
    public bool zeroAdjusted { get; set; } = false;

    [MapTo("spanAdjusted")]
    [DoNotNotify]
    public bool spanAdjusted { get; set; } = false;

    [MapTo("upAndDown")]
    [DoNotNotify]
    public bool upAndDown { get; set; } = false;

    [MapTo("instrumentAdjusted")]
    [DoNotNotify]
    public bool instrumentAdjusted { get; set; } = false;

    [MapTo("reverseActing")]
    [DoNotNotify]
    public bool reverseActing { get; set; } = false;

    [MapTo("valveStokedFromControl")]
    [DoNotNotify]
    public bool valveStokedFromControl { get; set; } = false;

    [MapTo("valveTravelNonLinear")]
    [DoNotNotify]
    public bool valveTravelNonLinear { get; set; } = false;

    [MapTo("scada")]
    [DoNotNotify]
    public bool scada { get; set; } = false;

    [MapTo("cvLoop")]
    [DoNotNotify]
    public bool cvLoop { get; set; } = false;

    [MapTo("timing")]
    [DoNotNotify]
    public bool timing { get; set; } = false;

    /// <summary>
    /// The two stroke timings are stored as "timingValveOpen" and "timingValveClosed", not under
    /// their property names.
    /// </summary>
    [MapTo("timingValveOpen")]
    [DoNotNotify]
    public float valveStrokeTimingOpen { get; set; } = 0;

    [MapTo("timingValveClosed")]
    [DoNotNotify]
    public float valveStrokeTimingClose { get; set; } = 0;


    [MapTo("offsetAtFound")]
    [DoNotNotify]
    public float offsetAtFound { get; set; } = 0;

    [MapTo("offsetAtLeft")]
    [DoNotNotify]
    public float offsetAtLeft { get; set; } = 0;

    [MapTo("closeAtFound")]
    [DoNotNotify]
    public float closeAtFound { get; set; } = 0;


    [MapTo("closeAtLeft")]
    [DoNotNotify]
    public float closeAtLeft { get; set; } = 0;


    [MapTo("supplyAirPressureFound")]
    [DoNotNotify]
    public float supplyAirPressureFound { get; set; } = 0;

    [MapTo("supplyAirPressureLeft")]
    [DoNotNotify]
    public float supplyAirPressureLeft { get; set; } = 0;

    /// <summary>
    /// Holds the selected option index of the air pressure unit dropdown, not a pressure unit
    /// value.
    /// </summary>
    [MapTo("airPresureUnitIndex")]
    [DoNotNotify]
    public int airPresureUnitIndex { get; set; } = 0;

    [MapTo("failSafe")]
    [DoNotNotify]
    public int failSafe { get; set; } = 0;

    [MapTo("isDeleted")]
    [DoNotNotify]
    public bool isDeleted { get; set; } = false;

    [MapTo("parentInstrument")]
    [DoNotNotify]
    public InstrumentObject parentInstrument { get; set; } = null;

    /// <summary>
    /// Get-only: the view constructor assigns it, and Set adds rows to it.
    /// </summary>
    public IList<GraphRowControlValveDataObject> values { get; }

    /// <summary>
    /// Parameterless constructor for Realm to create instances; [Preserve] keeps the build from
    /// stripping it.
    /// </summary>
    [Preserve]
    public ControlValveCalibrationDataObject()
    {

    }

    public ControlValveCalibrationDataObject(ControlValveView ui) : base()
    {
        // Set fills baseObject and appends graph rows; the next line then runs baseObject.Set
        // again with the same view.
        Set(ui);
        baseObject.Set(ui);

        instrumentAdjusted = ui.instrumentAdjusted.isOn;
        zeroAdjusted = ui.zeroAdjusted.isOn;
        spanAdjusted = ui.spanAdjusted.isOn;
        upAndDown = ui.onUpDownToggle.isOn;
        reverseActing = ui.reverseActing.isOn;
        valveStokedFromControl = ui.valveStokedFromControl.isOn;
        valveTravelNonLinear = ui.valveTravelNonLinear.isOn;
        scada = ui.scada.isOn;
        cvLoop = ui.loop.isOn;
        timing = ui.timing.isOn;
        // Stroke times and the readings below come from text inputs through Util.ParseFloat.
        valveStrokeTimingOpen = Util.ParseFloat(ui.valveStrokeOpen);
        valveStrokeTimingClose = Util.ParseFloat(ui.valveStrokeClose);

        //control valve columns
        Debug.Log($"Creating a control valve calibration data object: ValveTravelNonLinear={valveTravelNonLinear}, ValveStokedFromControl={valveStokedFromControl}, ReverseActing={reverseActing}");
        offsetAtFound = Util.ParseFloat(ui.offsetAtFound);
        offsetAtLeft = Util.ParseFloat(ui.offsetAtLeft);
        closeAtFound = Util.ParseFloat(ui.closeAtFound);
        closeAtLeft = Util.ParseFloat(ui.closeAtLeft);

        supplyAirPressureFound = Util.ParseFloat(ui.supplyAirPressureFound);
        supplyAirPressureLeft = Util.ParseFloat(ui.supplyAirPressureLeft);
        airPresureUnitIndex = ui.airPresureUnit.value;

        //graph
        values = ui.graphCreation.ReadAsControlValveObject();
        Debug.Log($"values count is {values.Count}");
    }

    public string GetFieldValue(string fieldName)
    {
        // Looks the name up on the runtime type; a found, non-null value is returned through
        // ToString, so a bool comes back as "True" or "False".
        PropertyInfo propertyInfo = Util.FindProperty(GetType(), fieldName);
        if (propertyInfo != null)
        {
            var value = propertyInfo.GetValue(this);
            if (value != null)
            {
                return value.ToString();
            }
        }

        // Reached both when no property matches and when the matched property is null, for example
        // linkingID left at null.
        Debug.Log("No property name found");

        // This class also has a failCalibration property, so if FindProperty matches it, that
        // bool's text is returned before this branch is reached.
        if (fieldName.Equals("inputSignal"))
        {
            Debug.Log(baseObject.inputMin + " " + baseObject.inputMax + " " + baseObject.inputUnit + " " + baseObject.InputSignal());
            return baseObject.InputSignal();
        }
        else if (fieldName.Equals("outputSignal"))
        {
            return baseObject.OutputSignal();
        }
        else if (fieldName.Equals("failCalibration"))
        {
            return baseObject.failOutput;
        }
        // Any other name without a value gives "-".
        return "-";
    }

    public void Set(EquipmentView ui)
    {
        baseObject.Set(ui);

        // Rows are appended rather than replacing existing ones, so calling Set twice on the same
        // object doubles them.
        var valueslist = ui.graphCreation.ReadAsControlValveObject();
        foreach (var value in valueslist)
        {
            values.Add(value);
        }
        Debug.Log($"values count is {values.Count}");
    }

    public bool failCalibration
    {
        get
        {
            // Returns false at the first row whose leftPass is false; returns true when every row
            // passes, including when values is empty.
            foreach (var v in values)
            {
                if (v.leftPass == false)
                {
                    return false;
                }
            }
            return true;
        }
    }
}

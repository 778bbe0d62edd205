/*
 * Stores one transmitter calibration record in Realm, fills it from a TransmitterView form, and
 * reads it back one field at a time. The view constructor copies toggle states, parsed temperature
 * text and dropdown strings into the properties. It then calls Set, which hands the shared fields
 * to a BaseCalibrationDataObject and appends graph rows to values. GetFieldValue looks up a public
 * property by name through reflection, and answers two signal names through baseObject. The nested
 * RealmHelper creates instances, copies them into a realm, adding linked objects before their
 * links, and reports ID as the primary key.
 */
using System;
using System.Collections.Generic;
using MongoDB.Bson;
using Realms;
using UnityEngine;

[System.Serializable]
[Preserve(AllMembers = true)]
public class TransmitterCalibrationDataObject : RealmObject, ICalibrationDataObject
{
    [MapTo("setLink")]
    public string linkingID { get; set; }

    [PrimaryKey]
    [MapTo("_id")]
    public ObjectId ID { get; set; } = ObjectId.GenerateNewId();

    public BaseCalibrationDataObject baseObject { get; set; }

    public bool zeroAdjusted { get; set; }

    public bool spanAdjusted { get; set; }

    public string failState { get; set; }

    public bool instrumentAdjusted { get; set; }

    public bool loopCheck { get; set; }

    public bool sightGauge { get; set; }

    public bool useTemperatureReading { get; set; }

    public float temperatureCalibrationFound { get; set; }

    public float temperatureCalibrationLeft { get; set; }

    public string temperatureCalibrationUnit { get; set; }

    /// <summary>
    /// Throws NullReferenceException when baseObject has not been set.
    /// </summary>
    public DateTimeOffset Date => baseObject.date;

    /// <summary>
    /// Has no setter, so Set only appends rows and never replaces the list.
    /// </summary>
    public IList<GraphRowTransmitterDataObject> values { get; }

    public InstrumentObject parentInstrument { get; set; }

    public bool isDeleted { get; set; }

    [Preserve]
    public TransmitterCalibrationDataObject()
    {

    }


    public TransmitterCalibrationDataObject(TransmitterView u)
    {
        Debug.LogError("Via tranmistter vview");
        // On a new object this is null, so a fresh base object is created before Set calls
        // baseObject.Set.
        if (baseObject == null)
            baseObject = new BaseCalibrationDataObject();
        failState = u.failoutputValue.GetStringValue();
        zeroAdjusted = u.zeroAdjusted.isOn;
        spanAdjusted = u.spanAdjusted.isOn;
        instrumentAdjusted = u.instrumentAdjusted.isOn;
        loopCheck = u.loopCheck.isOn;
        sightGauge = u.sightGauge.isOn;
        useTemperatureReading = u.useTemperatureReading.isOn;
        // Text that is empty or cannot be parsed stores 0. For example, "21.5" stores 21.5f and
        // "abc" stores 0. Parsing follows the current culture's number format.
        temperatureCalibrationFound = float.TryParse(u.temperatureCalibrationFound.text, out var tempF) ? tempF : 0;
        temperatureCalibrationLeft = float.TryParse(u.temperatureCalibrationLeft.text, out var tempL) ? tempL : 0;
        temperatureCalibrationUnit = u.temperatureCalibrationUnit.GetStringValue();
        // Must run after baseObject exists, because Set forwards to it.
        Set(u);
    }
    /// <summary>
    /// Appends rows without clearing values, so calling Set twice on one object leaves the rows
    /// duplicated.
    /// </summary>
    public void Set(EquipmentView ui)
    {
        baseObject.Set(ui);
        foreach (var row in ui.graphCreation.ReadAsTransmitterObject())
            values.Add(row);
    }
    public string GetFieldValue(string fieldName)
    {
        Debug.Log("looking for field " + fieldName);
        // Matches only public instance properties, and the name comparison is case-sensitive. For
        // example, "loopCheck" returns "True" or "False" from bool.ToString.
        var prop = GetType().GetProperty(fieldName,
                                      System.Reflection.BindingFlags.Public
                                      | System.Reflection.BindingFlags.Instance);

        if (prop != null)
        {
            var obj = prop.GetValue(this);
            // If the property exists but holds null, the method returns null at the end rather
            // than trying the fallback names.
            if (obj != null)
                return obj.ToString();
        }
        else
        {
            Debug.Log("No property name found");
            // "inputSignal" and "outputSignal" are not properties of this class, so baseObject
            // answers them.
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
        }

        return null;
    }


    public string GetHumanReadableCalibrationType => "Transmitter";
    public CalibrationModesTypes GetCalibrationType => CalibrationModesTypes.transmitter;

   

    /// <summary>
    /// Returns true at the first row whose leftPass is false. For rows with leftPass true, false,
    /// true it stops at the second row. An empty values gives false.
    /// </summary>
    public bool failCalibration {
        get
        {
            foreach(var row in values)
            {
                if (!row.leftPass)
                    return true;
            }

            return false;
        }
    }



    /// <summary>
    /// Gives Realm a way to create instances of this class, copy an object into a realm and read
    /// its primary key.
    /// </summary>
    private class RealmHelper : Realms.Weaving.IRealmObjectHelper
    {
        [Preserve]
        public RealmHelper()
        {
        }

        /// <summary>
        /// Has no managed accessor, so this returns null.
        /// </summary>
        public Realms.IRealmObjectBase CreateInstance() => new TransmitterCalibrationDataObject();
        public Realms.ManagedAccessor CreateAccessor() => null;
        [Preserve]
        public void CopyToRealm(Realms.IRealmObjectBase instance, bool update, bool skipDefaults)
        {
            var @object = (TransmitterCalibrationDataObject)instance;
            // When skipDefaults is set, a property still at its default (null, false or 0) is not
            // written; otherwise every property is written back through its own setter.
            if (!skipDefaults || @object.linkingID != null)
                @object.linkingID = @object.linkingID;

            // The linked base object is added to the realm first, using the same update flag, so
            // the link assigned below refers to an object in that realm.
            if (@object.baseObject != null)
                (@object).Realm.Add<BaseCalibrationDataObject>((@object.baseObject), update);
            if (!skipDefaults || @object.baseObject != default(BaseCalibrationDataObject))
                @object.baseObject = @object.baseObject;

            if (!skipDefaults || @object.zeroAdjusted)
                @object.zeroAdjusted = @object.zeroAdjusted;

            if (!skipDefaults || @object.spanAdjusted)
                @object.spanAdjusted = @object.spanAdjusted;

            if (!skipDefaults || @object.failState != null)
                @object.failState = @object.failState;

            if (!skipDefaults || @object.instrumentAdjusted)
                @object.instrumentAdjusted = @object.instrumentAdjusted;

            if (!skipDefaults || @object.loopCheck)
                @object.loopCheck = @object.loopCheck;

            if (!skipDefaults || @object.sightGauge)
                @object.sightGauge = @object.sightGauge;

            if (!skipDefaults || @object.useTemperatureReading)
                @object.useTemperatureReading = @object.useTemperatureReading;

            if (!skipDefaults || @object.temperatureCalibrationFound != default)
                @object.temperatureCalibrationFound = @object.temperatureCalibrationFound;

            if (!skipDefaults || @object.temperatureCalibrationLeft != default)
                @object.temperatureCalibrationLeft = @object.temperatureCalibrationLeft;

            if (!skipDefaults || @object.temperatureCalibrationUnit != null)
                @object.temperatureCalibrationUnit = @object.temperatureCalibrationUnit;

            // The parent instrument is added before it is linked, for the same reason as
            // baseObject.
            if (@object.parentInstrument != null)
                (@object).Realm.Add<InstrumentObject>((@object.parentInstrument), update);
            if (!skipDefaults || @object.parentInstrument != default(InstrumentObject))
                @object.parentInstrument = @object.parentInstrument;

            if (!skipDefaults || @object.isDeleted)
                @object.isDeleted = @object.isDeleted;

            // values is read once and passed as both arguments to PopulateCollection, along with
            // the same update and skipDefaults flags.
            var snapshot0 = @object.values;
            Realms.CollectionExtensions.PopulateCollection<GraphRowTransmitterDataObject>((snapshot0), (@object.values), update, skipDefaults);
        }

        [Preserve]
        public bool TryGetPrimaryKeyValue(IRealmObjectBase instance, out RealmValue value)
        {
            // ID is always set, so this always reports success.
            value = ((TransmitterCalibrationDataObject)instance).ID;
            return true;
        }
    }
}

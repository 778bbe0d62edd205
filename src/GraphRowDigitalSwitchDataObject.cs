/*
 * Stores one row of a digital-switch calibration in Realm: the local and HMI states as found and
 * as left, the simulated value, and the pass results kept as text.
 */
using System;
using MongoDB.Bson;
using Realms;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[System.Serializable]
[Realms.Preserve(AllMembers = true)]
public class GraphRowDigitalSwitchDataObject : RealmObject
{

    [PrimaryKey, MapTo("_id")]
    public ObjectId ID { get; set; } = ObjectId.GenerateNewId();

    [MapTo("foundLocal")] public bool foundLocal { get; set; }
    [MapTo("foundHMI")] public bool foundHMI { get; set; }
    [MapTo("leftLocal")] public bool leftLocal { get; set; }
    [MapTo("leftHMI")] public bool leftHMI { get; set; }
    [MapTo("simulatedValue")] public string simulatedValue { get; set; }
    [MapTo("foundPass")] public string foundPass { get; set; }
    [MapTo("leftPass")] public string leftPass { get; set; }

    [Preserve]
    public GraphRowDigitalSwitchDataObject()
    {
    }
    
    /// <summary>
    /// Copies a row from the UI, turning toggles into bools and taking text fields as typed, so
    /// foundPass is later checked against the string "True".
    /// </summary>
    public GraphRowDigitalSwitchDataObject( GraphRowDigitalSwitch r)
    {
        foundLocal = r.foundLocal.toggle.isOn;
        leftLocal = r.leftLocal.toggle.isOn;
        foundHMI = r.foundHMI.toggle.isOn;
        leftHMI = r.leftHMI.toggle.isOn;
        simulatedValue = r.simulated.value.text;
        foundPass = r.foundPass.value.text;
        leftPass = r.leftPass.value.text;
    }
}

/*
 * Defines the Realm-stored list of test gear for one client, keyed by the client identifier. New
 * objects and ResetToDefault both fill it with the same fixed default entries. Each entry holds a
 * display name, a serial and a calibration expiry. The serial and expiry are free text, not parsed
 * values. SortedTestGearSetDetails gives a name-ordered copy for display, while changes go through
 * testGearSetDetails itself.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Realms;
using PropertyChanged;

/// <summary>
/// Realm's Preserve attribute keeps all members from being removed by Unity's managed code
/// stripping, because Realm reaches them only at runtime.
/// </summary>
[Preserve(AllMembers = true)]
public class ClientTestGearSetObject : RealmObject
{
    /// <summary>
    /// The client identifier is the primary key, so there is at most one gear set per client. It is
    /// stored under the field name _id, and PropertyChanged raises no change notifications for it.
    /// </summary>
    [PrimaryKey]
    [MapTo("_id")]
    [DoNotNotify]
    [Preserve]
    public string clientIdentifier { get; set; }
    /// <summary>
    /// There is no setter, so the list is replaced only in the constructor. Everywhere else it is
    /// edited in place, as ResetToDefault does.
    /// </summary>
    [Preserve]
    public IList<TestGearSetDetail> testGearSetDetails { get; }

    /// <summary>
    /// Returns a new List ordered by display name. Adding or removing items on it does not change
    /// the stored list.
    /// </summary>
    public IList<TestGearSetDetail> SortedTestGearSetDetails
    {
        get
        {
            // The strings are compared with the default comparer. Names that differ only by a
            // suffix such as #1 and #2 sort next to each other.
            return testGearSetDetails.OrderBy(t => t.humanReadable).ToList<TestGearSetDetail>();
        }
    }

    /// <summary>
    /// Realm needs a parameterless constructor to build objects it reads back, and Preserve keeps
    /// it from being stripped.
    /// </summary>
    [Preserve]
    public ClientTestGearSetObject() { }

    /// <summary>
    /// Replaces every stored entry with the default set. For an object already managed by Realm, it
    /// must run inside a write transaction, as any change to a managed list must.
    /// </summary>
    public void ResetToDefault()
    {
        // Clearing first means a reset never leaves older entries mixed with the defaults.
        testGearSetDetails.Clear();
        // The expiry values come in mixed forms: day.month.year with four or two digit years,
        // day/month/year, month-year, empty, or notes such as "on record". Code reading them
        // cannot treat them as one date format. Some serials list several numbers in one string.
        // The entries match the constructor's list, so new and reset sets agree only while both
        // lists are edited together.
        foreach (var def in new List<TestGearSetDetail>(){
            new TestGearSetDetail(){humanReadable = "HART COMMUNICATOR 475", serial = "11087891", calibrationExpiry = "N/A"},
            new TestGearSetDetail(){humanReadable = "HART COMMUNICATOR TREX", serial = "230200007635", calibrationExpiry = "N/A"},
            new TestGearSetDetail(){humanReadable = "BEAMEX MC6", serial = "607236", calibrationExpiry = "20.04.2024"},
            new TestGearSetDetail(){humanReadable = "BEAMEX MC2 #1", serial = "10651", calibrationExpiry = "30.09.2023"},
            new TestGearSetDetail(){humanReadable = "BEAMEX MC5IS", serial = "20086173", calibrationExpiry = "18.04.2024"},
            new TestGearSetDetail(){humanReadable = "Low pressure kit -10 to +10 mbar modul included", serial = "43686", calibrationExpiry = "19.04.2024"},
            new TestGearSetDetail(){humanReadable = "CRYSTAL 30 Series IS33", serial = "2564144783", calibrationExpiry = "20.04.2024"},
            new TestGearSetDetail(){humanReadable = "CRYSTAL 30 Series IS33 RED", serial = "2262-771429", calibrationExpiry = "19.04.2024"},
            new TestGearSetDetail(){humanReadable = "GREISINGER TEMP PROBE", serial = "32503495", calibrationExpiry = "13.01.2024"},
            new TestGearSetDetail(){humanReadable = "BEAMEX MC2 #2", serial = "13360", calibrationExpiry = "03.05.2023"},
            new TestGearSetDetail(){humanReadable = "FLUKE Fibre Inspector Pro", serial = "2017DJ6615", calibrationExpiry = "on record"},
            new TestGearSetDetail(){humanReadable = "FLUKE Fibre & Copper Inspector", serial = "DSX-8000/2151332, 2151326 CF Pro Quad/ 22100064, 22100063", calibrationExpiry = "on record"},
            new TestGearSetDetail(){humanReadable = "Fusion Splicer", serial = "on record", calibrationExpiry = "on record"},
            new TestGearSetDetail(){humanReadable = "BEAMEX MC5", serial = "25514887", calibrationExpiry = ""},
            new TestGearSetDetail(){humanReadable = "Megger MIT230", serial = "101750098", calibrationExpiry = "13.04.24"},
            new TestGearSetDetail(){humanReadable = "Silicone Oil Temperatur Calibrator", serial = "2218045", calibrationExpiry = "on record"},
            new TestGearSetDetail(){humanReadable = "Dryblock Temperature Calibrator", serial = "2211001", calibrationExpiry = "on record"},
            new TestGearSetDetail(){humanReadable = "GREISINGER TEMP PROBE #2", serial = "32407223", calibrationExpiry = "19.04.2024"},
            new TestGearSetDetail(){humanReadable = "FLUKE 435 - II", serial = "on record", calibrationExpiry = "on record"},
            new TestGearSetDetail(){humanReadable = "FLUKE 1587 #2", serial = "TBC", calibrationExpiry = ""},
            new TestGearSetDetail(){humanReadable = "FLUKE 1664 #1", serial = "BC004050", calibrationExpiry = "11.04.2024"},
            new TestGearSetDetail(){humanReadable = "FLUKE 1664 #2", serial = "on record", calibrationExpiry = "May-24"},
            new TestGearSetDetail(){humanReadable = "Ultrasonic Flow Meter", serial = "N2J1621T/N2J1622T", calibrationExpiry = "12.12.2024"},
            new TestGearSetDetail(){humanReadable = "Appliance Tester", serial = "21330562", calibrationExpiry = "14/2/2024"},
            new TestGearSetDetail(){humanReadable = "Teltherm 4-wire RTD Reference Probe", serial = "116973", calibrationExpiry = "on record"},
            new TestGearSetDetail(){humanReadable = "Test Gas Provided by DGC - Supplied from BOC", serial = "N/A", calibrationExpiry = "Copy of test cert on record"},
            new TestGearSetDetail(){humanReadable = "Hanna Instruments PH Solutions", serial = "N/A", calibrationExpiry = "on record"},
            new TestGearSetDetail(){humanReadable = "Hach NTU Standards", serial = "N/A", calibrationExpiry = "on record"},
            new TestGearSetDetail(){humanReadable = "Thermo Scientific Conductivity Solutions", serial = "N/A", calibrationExpiry = "on record"},
            new TestGearSetDetail(){humanReadable = "VWR Chemicals Conductivity Solutions", serial = "N/A", calibrationExpiry = "on record"},
            new TestGearSetDetail(){humanReadable = "AEP Pressure Gauge", serial = "918002", calibrationExpiry = "on record"},
            new TestGearSetDetail(){humanReadable = "Test Gas CALGAZ 0.75% Pentane", serial = "N/A", calibrationExpiry = "on record"},
            new TestGearSetDetail(){humanReadable = "Hanna Instruments Conductivity Solutions", serial = "N/A", calibrationExpiry = "on record"},
            new TestGearSetDetail(){humanReadable = "Fluke 789", serial = "47270083", calibrationExpiry = "on record - Referenced against Beamex"},
        }) { testGearSetDetails.Add(def); }

    }

    /// <summary>
    /// Builds an unmanaged gear set for the given client with the default entries. Adding it to a
    /// realm stores it under that identifier.
    /// </summary>
    public ClientTestGearSetObject(string clientIdentifer)
    {
        clientIdentifier = clientIdentifer;
        // Assigning a plain List is only possible here, before the object is added to a realm.
        testGearSetDetails = new List<TestGearSetDetail>(){
            new TestGearSetDetail(){humanReadable = "HART COMMUNICATOR 475", serial = "11087891", calibrationExpiry = "N/A"},
            new TestGearSetDetail(){humanReadable = "HART COMMUNICATOR TREX", serial = "230200007635", calibrationExpiry = "N/A"},
            new TestGearSetDetail(){humanReadable = "BEAMEX MC6", serial = "607236", calibrationExpiry = "20.04.2024"},
            new TestGearSetDetail(){humanReadable = "BEAMEX MC2 #1", serial = "10651", calibrationExpiry = "30.09.2023"},
            new TestGearSetDetail(){humanReadable = "BEAMEX MC5IS", serial = "20086173", calibrationExpiry = "18.04.2024"},
            new TestGearSetDetail(){humanReadable = "Low pressure kit -10 to +10 mbar modul included", serial = "43686", calibrationExpiry = "19.04.2024"},
            new TestGearSetDetail(){humanReadable = "CRYSTAL 30 Series IS33", serial = "2564144783", calibrationExpiry = "20.04.2024"},
            new TestGearSetDetail(){humanReadable = "CRYSTAL 30 Series IS33 RED", serial = "2262-771429", calibrationExpiry = "19.04.2024"},
            new TestGearSetDetail(){humanReadable = "GREISINGER TEMP PROBE", serial = "32503495", calibrationExpiry = "13.01.2024"},
            new TestGearSetDetail(){humanReadable = "BEAMEX MC2 #2", serial = "13360", calibrationExpiry = "03.05.2023"},
            new TestGearSetDetail(){humanReadable = "FLUKE Fibre Inspector Pro", serial = "2017DJ6615", calibrationExpiry = "on record"},
            new TestGearSetDetail(){humanReadable = "FLUKE Fibre & Copper Inspector", serial = "DSX-8000/2151332, 2151326 CF Pro Quad/ 22100064, 22100063", calibrationExpiry = "on record"},
            new TestGearSetDetail(){humanReadable = "Fusion Splicer", serial = "on record", calibrationExpiry = "on record"},
            new TestGearSetDetail(){humanReadable = "BEAMEX MC5", serial = "25514887", calibrationExpiry = ""},
            new TestGearSetDetail(){humanReadable = "Megger MIT230", serial = "101750098", calibrationExpiry = "13.04.24"},
            new TestGearSetDetail(){humanReadable = "Silicone Oil Temperatur Calibrator", serial = "2218045", calibrationExpiry = "on record"},
            new TestGearSetDetail(){humanReadable = "Dryblock Temperature Calibrator", serial = "2211001", calibrationExpiry = "on record"},
            new TestGearSetDetail(){humanReadable = "GREISINGER TEMP PROBE #2", serial = "32407223", calibrationExpiry = "19.04.2024"},
            new TestGearSetDetail(){humanReadable = "FLUKE 435 - II", serial = "on record", calibrationExpiry = "on record"},
            new TestGearSetDetail(){humanReadable = "FLUKE 1587 #2", serial = "TBC", calibrationExpiry = ""},
            new TestGearSetDetail(){humanReadable = "FLUKE 1664 #1", serial = "BC004050", calibrationExpiry = "11.04.2024"},
            new TestGearSetDetail(){humanReadable = "FLUKE 1664 #2", serial = "on record", calibrationExpiry = "May-24"},
            new TestGearSetDetail(){humanReadable = "Ultrasonic Flow Meter", serial = "N2J1621T/N2J1622T", calibrationExpiry = "12.12.2024"},
            new TestGearSetDetail(){humanReadable = "Appliance Tester", serial = "21330562", calibrationExpiry = "14/2/2024"},
            new TestGearSetDetail(){humanReadable = "Teltherm 4-wire RTD Reference Probe", serial = "116973", calibrationExpiry = "on record"},
            new TestGearSetDetail(){humanReadable = "Test Gas Provided by DGC - Supplied from BOC", serial = "N/A", calibrationExpiry = "Copy of test cert on record"},
            new TestGearSetDetail(){humanReadable = "Hanna Instruments PH Solutions", serial = "N/A", calibrationExpiry = "on record"},
            new TestGearSetDetail(){humanReadable = "Hach NTU Standards", serial = "N/A", calibrationExpiry = "on record"},
            new TestGearSetDetail(){humanReadable = "Thermo Scientific Conductivity Solutions", serial = "N/A", calibrationExpiry = "on record"},
            new TestGearSetDetail(){humanReadable = "VWR Chemicals Conductivity Solutions", serial = "N/A", calibrationExpiry = "on record"},
            new TestGearSetDetail(){humanReadable = "AEP Pressure Gauge", serial = "918002", calibrationExpiry = "on record"},
            new TestGearSetDetail(){humanReadable = "Test Gas CALGAZ 0.75% Pentane", serial = "N/A", calibrationExpiry = "on record"},
            new TestGearSetDetail(){humanReadable = "Hanna Instruments Conductivity Solutions", serial = "N/A", calibrationExpiry = "on record"},
            new TestGearSetDetail(){humanReadable = "Fluke 789", serial = "47270083", calibrationExpiry = "on record - Referenced against Beamex"},
        };
    }
}

using System;
using System.Collections.Generic;
using MongoDB.Bson;
using PropertyChanged;
using Realms;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Represents an embedded exposed 'window' of a main <see cref="CheckSheet"/>.
/// Contained within the <see cref="SignedCheckSheetRecord"/>.
/// </summary>
[Preserve(AllMembers = true)]
public class CheckSheetWindowPair : RealmObject, ICheckSheetCommonObject, IDataObject
{
    /// <summary>
    /// Each new record gets a fresh id when constructed, so two windows built from the same data
    /// never share a primary key.
    /// </summary>
    [PrimaryKey]
    [MapTo("_id")] [Preserve] [DoNotNotify]
    public ObjectId ID { get; set; } = ObjectId.GenerateNewId();

    // used to link to a parent 'CheckSheet' object.
    [MapTo("setLink")] [Preserve] [DoNotNotify]
    public string linkingID { get; set; }

    /// <summary>
    /// Starts with an empty base data object so the Date property can read and write without a null
    /// check on a new window.
    /// </summary>
    [MapTo("baseData")] [Preserve] [DoNotNotify]
    public ChecksheetBaseData baseData { get; set; } = new ChecksheetBaseData();

    /// <summary>
    /// Left null until assigned; the conductee Set that fills from a window reads this without a
    /// null check.
    /// </summary>
    [MapTo("signeeWitness")] [Preserve] [DoNotNotify]
    public SigneeDetail signeeWitness { get; set; }

    [MapTo("signeeThirdPartyInspector")] [Preserve] [DoNotNotify]
    public SigneeDetail signeeThirdPartyInspector { get; set; }

    /// <summary>
    /// Not mapped itself; it stores through baseData, so changing baseData also changes this value.
    /// </summary>
    public DateTimeOffset Date
    {
        get => baseData.date;
        set => baseData.date = value;
    }

    /// <summary>
    /// Getter only, as Realm requires for list properties; rows are added to the list, never
    /// replaced.
    /// </summary>
    [Preserve]
    public IList<DataColumn> columnValues { get; }

    /// <summary>
    /// Stored under the name "inspectionSheetType" in the database, so renaming the property keeps
    /// the stored field.
    /// </summary>
    [MapTo("inspectionSheetType")] [Preserve] [DoNotNotify]
    public string sheetType { get; set; }
    
    public string HumanReadableName()
    {
        return "Checksheet";
    }

    /// <summary>
    /// Records are flagged as deleted rather than removed, and new ones start as not deleted.
    /// </summary>
    [MapTo("isDeleted")] [Preserve] [DoNotNotify]
    public bool isDeleted { get; set; } = false;
}

/// <summary>
/// Represents a singular 'Signee' of a Check Sheet
/// Widely Contains Metadata.
/// </summary>
[Preserve(AllMembers = true)]
public class SigneeDetail:RealmObject
{
    [PrimaryKey]
    [MapTo("_id")] [Preserve] [DoNotNotify]
    public ObjectId ID { get; set; } = ObjectId.GenerateNewId();

    [MapTo("user")] [Preserve] [DoNotNotify]
    public string user { get; set; }

    /// <summary>
    /// This property holds the company but is stored under the field "name"; keep that mapping when
    /// reading stored data.
    /// </summary>
    [MapTo("name")] [Preserve] [DoNotNotify]
    public string company { get; set; }

    [MapTo("dateTime")] [Preserve] [DoNotNotify]
    public DateTimeOffset dateTime { get; set; }

    /// <summary>
    /// Raw signature bytes as captured by the signing panel; may be null when nobody signed.
    /// </summary>
    [MapTo("signature")] [Preserve] [DoNotNotify]
    public byte[] signatureData { get; set; }
}

/// <summary>
/// Each DataColumn object represents 1 'column' of the whole conceptual datagrid for the check sheet.
/// Widely Contains Actual aggregated Information for the 'CheckSheet'
/// </summary>
[Preserve(AllMembers = true)]
public class DataColumn:RealmObject
{
    /// <summary>
    /// The unique internal id, this is used to map the columns and their values (A unique 'row')
    /// </summary>
    [PrimaryKey]
    [MapTo("_id")] [Preserve] [DoNotNotify]
    public ObjectId ID { get; set; } = ObjectId.GenerateNewId();

    /// <summary>
    /// The inspection blarb, normalised for both no inspection blarb and inspection blarb.
    /// </summary>
    [MapTo("row1")] [Preserve] [DoNotNotify]
    public string row1 { get; set; }

    /// <summary>
    /// Can be blank, but is the 2nd (might be empty) column
    /// </summary>
    [MapTo("row2")] [Preserve] [DoNotNotify]
    public string row2 { get; set; }

    /// <summary>
    /// Generally 'Pass/ fail/ NA' but can extend for other things.
    /// </summary>
    [MapTo("row3")] [Preserve] [DoNotNotify]
    public string row3 { get; set; }
}

/*
 * Realm-stored hazardous area check sheet holding shared base data, the selected switch value,
 * ordered column values, a soft-delete flag and a link ID stored as "setLink". Date reads and
 * writes through baseData, so baseData must be non-null. Populate and ConvertToRealmObject rely on
 * columnValues keeping the on-screen column order.
 */
using MongoDB.Bson;
using Newtonsoft.Json;
using Realms;
using System;
using System.Collections.Generic;

[Realms.Preserve(AllMembers = true)]
public class CheckSheetHazardousArea : RealmObject, IDataObject, ICheckSheetCommonObject
{
    [Realms.PrimaryKey, MapTo("_id"), Realms.Preserve]
    public ObjectId ID { get; set; } = ObjectId.GenerateNewId();
    public DateTimeOffset Date { get => baseData.date; set => baseData.date = value; }

    public string HumanReadableName()
    {
        return "Hazardous Area";
    }

    [Realms.Preserve]
    public ChecksheetBaseData baseData { get; set; } = new ChecksheetBaseData();

    [Realms.Preserve]
    public string checkSheetSwitchValue { get; set; }


    [Realms.Preserve] //populating
    public IList<BuilderColumnObject> columnValues { get; } 
    
    [Realms.Preserve]
    public bool isDeleted { get; set; }
    [Realms.Preserve, MapTo("setLink")]
    public string linkingID { get; set; }

}

/*
 * Defines a persisted loop-check record as a Realm object whose properties read and write Realm
 * storage once the object is managed and use private fields before that, raising a change
 * notification only on the unmanaged path. Shared header details live in a linked
 * ChecksheetBaseData object. Date reads and writes that object's date, so baseData must be
 * non-null whenever Date is used.
 */
using System;
using System.Collections.Generic;
using MongoDB.Bson;
using Realms;

[Preserve(AllMembers = true)]
public class CheckSheetLoop : RealmObject, ICheckSheetCommonObject, IDataObject
{
    #region linkingIdentifier
    string _linkingID;

    [MapTo("setLink")]
    public string linkingID
    {
        // The string passed to GetValue and SetValue must match the MapTo name setLink, not the
        // property name linkingID.
        get => IsManaged ? (string) GetValue("setLink") : _linkingID;
        set
        {
            if (IsManaged)
                SetValue("setLink", value);
            else
            {
                _linkingID = value;
                RaisePropertyChanged();
            }
        }
    }
    #endregion

    #region Realm Poco Properties DO NOT TOUCH

    /////////DO NOT REMOVE THIS 
    //FOR SOME REASON WE NEED TO DEFAULT THIS OBJECT ID.  IF WE DONT
    //THEN REALMS BECOMES VERY UNSTABLE.
    ObjectId _id = ObjectId.GenerateNewId();

    [MapTo("_id")]
    [PrimaryKey]
    public ObjectId ID
    {
        get => IsManaged ? (ObjectId) GetValue("_id") : _id;
        set
        {
            // Writes to the primary key go through SetValueUnique rather than SetValue.
            if (IsManaged)
                SetValueUnique("_id", value);
            else
            {
                _id = value;
                RaisePropertyChanged();
            }
        }
    }

    /// <summary>
    /// Each unmanaged instance starts with its own empty base data, so Date can be read and set
    /// before the object is added to a realm.
    /// </summary>
    private ChecksheetBaseData _baseData = new ChecksheetBaseData();

    [MapTo("baseData")]
    public ChecksheetBaseData baseData
    {
        get => IsManaged ? (ChecksheetBaseData) GetValue("baseData") : _baseData;
        set
        {
            if (IsManaged)
                SetValue("baseData", value);
            else
            {
                _baseData = value;
                RaisePropertyChanged();
            }
        }
    }

    public DateTimeOffset Date
    {
        get => baseData.date;
        set => baseData.date = value;
    }

    public string HumanReadableName() => "Loop Check";

    #endregion

    IList<BuilderColumnObject> _columnValues;

    [Preserve]
    public IList<BuilderColumnObject> columnValues => _columnValues ??= GetListValue<BuilderColumnObject>(nameof(columnValues));

    bool _isDeleted;

    [MapTo("isDeleted")]
    [Preserve]
    public bool isDeleted
    {
        get => IsManaged ? (bool) GetValue("isDeleted") : _isDeleted;
        set
        {
            if (IsManaged)
                SetValue("isDeleted", value);
            else
            {
                _isDeleted = value;
                RaisePropertyChanged();
            }
        }
    }

    [Preserve]
    public CheckSheetLoop()
    {
    }
}

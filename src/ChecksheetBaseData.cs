/*
 * Holds the header details shared by a check sheet as a Realm object. These cover client, plant,
 * site and instrument identifiers, equipment and certification text fields, job details, the user
 * who conducted the calibration, a date, a link identifier and a list of attached files. Each
 * property follows one pattern: once the object is managed it reads and writes Realm storage under
 * its MapTo name, and otherwise it uses a private field and raises a change notification. The link
 * identifier breaks this pattern, because its setter skips equal values and notifies and logs on
 * both paths. The attached-file list is fetched lazily and cached.
 */
using System;
using System.Collections.Generic;
using MongoDB.Bson;
using Realms;
using UnityEngine;

/// <summary>
/// Preserve with AllMembers keeps every member of this class from being removed by code stripping.
/// </summary>
[Preserve(AllMembers = true)]
public class ChecksheetBaseData : RealmObject, IHasAttachedFiles
{
    #region Realm Poco Propoerties DO NOT TOUCH

    /////////DO NOT REMOVE THIS 
    //FOR SOME REASON WE NEED TO DEFAULT THIS OBJECT ID.  IF WE DONT
    //THEN REALMS BECOMES VERY UNSTABLE.
    ObjectId _id = ObjectId.GenerateNewId();

    /// <summary>
    /// This is the primary key for the record. Unmanaged instances already hold a generated
    /// ObjectId from the field initializer above.
    /// </summary>
    [MapTo("_id")]
    [PrimaryKey]
    public ObjectId ID
    {
        get => IsManaged ? (ObjectId) GetValue("_id") : _id;
        set
        {
            // Writes to the primary key on a managed object go through SetValueUnique rather than
            // SetValue.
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
    /// The backing field carries the stored column name calibrationBy, while the public property is
    /// called calibrationConductedBy.
    /// </summary>
    private UserObject calibrationBy;

    [MapTo("calibrationBy")]
    public UserObject calibrationConductedBy
    {
        get => IsManaged ? (UserObject) GetValue("calibrationBy") : calibrationBy;
        set
        {
            // On the managed path the user is stored through SetValue under calibrationBy. On the
            // unmanaged path only the reference is kept and a notification is raised.
            if (IsManaged)
                SetValue("calibrationBy", value);
            else
            {
                calibrationBy = value;
                RaisePropertyChanged();
            }
        }
    }

    /// <summary>
    /// On an unmanaged object that has never been set, date is default(DateTimeOffset), which is
    /// DateTimeOffset.MinValue at offset zero.
    /// </summary>
    DateTimeOffset _date;

    [MapTo("date")]
    public DateTimeOffset date
    {
        get => IsManaged ? (DateTimeOffset) GetValue("date") : _date;
        set
        {
            if (IsManaged)
                SetValue("date", value);
            else
            {
                _date = value;
                RaisePropertyChanged();
            }
        }
    }

    /// <summary>
    /// None of the string backing fields here has an initializer, so on an unmanaged object each of
    /// these properties returns null until it is assigned.
    /// </summary>
    string _clientIdentifier;

    [MapTo("clientIdentifier")]
    public string clientIdentifier
    {
        get => IsManaged ? (string) GetValue("clientIdentifier") : _clientIdentifier;
        set
        {
            if (IsManaged)
                SetValue("clientIdentifier", value);
            else
            {
                _clientIdentifier = value;
                RaisePropertyChanged();
            }
        }
    }

    string _plantIdentifier;

    [MapTo("plantIdentifier")]
    public string plantIdentifier
    {
        get => IsManaged ? (string) GetValue("plantIdentifier") : _plantIdentifier;
        set
        {
            if (IsManaged)
                SetValue("plantIdentifier", value);
            else
            {
                _plantIdentifier = value;
                RaisePropertyChanged();
            }
        }
    }

    string _siteIdentifier;

    [MapTo("siteIdentifier")]
    public string siteIdentifier
    {
        get => IsManaged ? (string) GetValue("siteIdentifier") : _siteIdentifier;
        set
        {
            if (IsManaged)
                SetValue("siteIdentifier", value);
            else
            {
                _siteIdentifier = value;
                RaisePropertyChanged();
            }
        }
    }

    string _instrumentIdentifier;

    /// <summary>
    /// The public name tagIdentifier is stored under the column instrumentIdentifier. That is also
    /// the string its getter and setter pass to Realm, and the name of its backing field.
    /// </summary>
    [MapTo("instrumentIdentifier")]
    public string tagIdentifier
    {
        get => IsManaged ? (string) GetValue("instrumentIdentifier") : _instrumentIdentifier;
        set
        {
            if (IsManaged)
                SetValue("instrumentIdentifier", value);
            else
            {
                _instrumentIdentifier = value;
                RaisePropertyChanged();
            }
        }
    }
    
    private string _location;

    [MapTo("location")]
    public string location
    {
        get => IsManaged ? (string) GetValue("location") : _location;
        set
        {
            if (IsManaged)
                SetValue("location", value);
            else
            {
                _location = value;
                RaisePropertyChanged();
            }
        }
    }

    /// <summary>
    /// This is the backing field for areaClassification. Unlike most fields here, its name differs
    /// from the stored column name.
    /// </summary>
    string _classification;

[MapTo("areaClassification")]
public string areaClassification
{
    get => IsManaged ? (string)GetValue("areaClassification") : _classification;
    set
    {
        if (IsManaged)
            SetValue("areaClassification", value);
        else
        {
            _classification = value;
            RaisePropertyChanged();
        }
    }
}

string _apparatusType;

[MapTo("apparatusType")]
public string apparatusType
{
    get => IsManaged ? (string)GetValue("apparatusType") : _apparatusType;
    set
    {
        if (IsManaged)
            SetValue("apparatusType", value);
        else
        {
            _apparatusType = value;
            RaisePropertyChanged();
        }
    }
}

string _manufacturer;

[MapTo("manufacturer")]
public string manufacturer
{
    get => IsManaged ? (string)GetValue("manufacturer") : _manufacturer;
    set
    {
        if (IsManaged)
            SetValue("manufacturer", value);
        else
        {
            _manufacturer = value;
            RaisePropertyChanged();
        }
    }
}

string _model;

[MapTo("model")]
public string model
{
    get => IsManaged ? (string)GetValue("model") : _model;
    set
    {
        if (IsManaged)
            SetValue("model", value);
        else
        {
            _model = value;
            RaisePropertyChanged();
        }
    }
}

string _serialNumber;

[MapTo("serialNumber")]
public string serialNumber
{
    get => IsManaged ? (string)GetValue("serialNumber") : _serialNumber;
    set
    {
        if (IsManaged)
            SetValue("serialNumber", value);
        else
        {
            _serialNumber = value;
            RaisePropertyChanged();
        }
    }
}

string _ipRating;

[MapTo("ipRating")]
public string ipRating
{
    get => IsManaged ? (string)GetValue("ipRating") : _ipRating;
    set
    {
        if (IsManaged)
            SetValue("ipRating", value);
        else
        {
            _ipRating = value;
            RaisePropertyChanged();
        }
    }
}

string _cableNumber;

[MapTo("cableNumber")]
public string cableNumber
{
    get => IsManaged ? (string)GetValue("cableNumber") : _cableNumber;
    set
    {
        if (IsManaged)
            SetValue("cableNumber", value);
        else
        {
            _cableNumber = value;
            RaisePropertyChanged();
        }
    }
}

string _certificateNumber;

[MapTo("certificateNumber")]
public string certificateNumber
{
    get => IsManaged ? (string)GetValue("certificateNumber") : _certificateNumber;
    set
    {
        if (IsManaged)
            SetValue("certificateNumber", value);
        else
        {
            _certificateNumber = value;
            RaisePropertyChanged();
        }
    }
}

string _typeOfProtection;

[MapTo("typeOfProtection")]
public string typeOfProtection
{
    get => IsManaged ? (string)GetValue("typeOfProtection") : _typeOfProtection;
    set
    {
        if (IsManaged)
            SetValue("typeOfProtection", value);
        else
        {
            _typeOfProtection = value;
            RaisePropertyChanged();
        }
    }
}

string _dustGasGroup;

[MapTo("dustGasGroup")]
public string dustGasGroup
{
    get => IsManaged ? (string)GetValue("dustGasGroup") : _dustGasGroup;
    set
    {
        if (IsManaged)
            SetValue("dustGasGroup", value);
        else
        {
            _dustGasGroup = value;
            RaisePropertyChanged();
        }
    }
}

string _temperatureClass;

[MapTo("temperatureClass")]
public string temperatureClass
{
    get => IsManaged ? (string)GetValue("temperatureClass") : _temperatureClass;
    set
    {
        if (IsManaged)
            SetValue("temperatureClass", value);
        else
        {
            _temperatureClass = value;
            RaisePropertyChanged();
        }
    }
}

string _associatedCerts;

[MapTo("associatedCerts")]
public string associatedCerts
{
    get => IsManaged ? (string)GetValue("associatedCerts") : _associatedCerts;
    set
    {
        if (IsManaged)
            SetValue("associatedCerts", value);
        else
        {
            _associatedCerts = value;
            RaisePropertyChanged();
        }
    }
}

string _typeOfInspection;

[MapTo("typeOfInspection")]
public string typeOfInspection
{
    get => IsManaged ? (string)GetValue("typeOfInspection") : _typeOfInspection;
    set
    {
        if (IsManaged)
            SetValue("typeOfInspection", value);
        else
        {
            _typeOfInspection = value;
            RaisePropertyChanged();
        }
    }
}

string _jobNumber;

[MapTo("jobNumber")]
public string jobNumber
{
    get => IsManaged ? (string)GetValue("jobNumber") : _jobNumber;
    set
    {
        if (IsManaged)
            SetValue("jobNumber", value);
        else
        {
            _jobNumber = value;
            RaisePropertyChanged();
        }
    }
}

string _jobName;

[MapTo("jobName")]
public string jobName
{
    get => IsManaged ? (string)GetValue("jobName") : _jobName;
    set
    {
        if (IsManaged)
            SetValue("jobName", value);
        else
        {
            _jobName = value;
            RaisePropertyChanged();
        }
    }
}

    #endregion

    /// <summary>
    /// This field is used only while the object is unmanaged. Once the object is managed, reads and
    /// writes go to the linkID column.
    /// </summary>
    private ObjectId _linkingIdentifier;
    [MapTo("linkID")]
    public ObjectId linkingIdentifier
    {
        get => IsManaged ? (ObjectId)GetValue("linkID") : _linkingIdentifier;
        set
        {
            // The setter compares against the current value through the getter, so assigning an
            // equal ObjectId neither writes, notifies nor logs.
            if (linkingIdentifier != value)
            {
                // The old value is captured before the write so that the log line can show both
                // the previous and the new identifier.
                var oldValue = linkingIdentifier;
                // The write branches on IsManaged like the other setters, but unlike them the
                // notification and the log after it run on both the managed and unmanaged paths.
                if (IsManaged)
                    SetValue("linkID", value);
                else
                    _linkingIdentifier = value;
                OnPropertyChanged(nameof(linkingIdentifier));
                // The new value is read back through the getter, so on a managed object the log
                // shows what Realm now holds.
                UnityEngine.Debug.Log($"linkingIdentifier changed from {oldValue} to {linkingIdentifier}");
            }
        }
    }

    /// <summary>
    /// This caches the attached-file list and stays null until attachedFileObjects is first read.
    /// </summary>
    IList<AttachedFileObject> _attachedFileObjects;

    /// <summary>
    /// The first read fetches the list from Realm by the name attachedFileObjects, which matches
    /// the MapTo name, and later reads reuse the cached list.
    /// </summary>
    [MapTo("attachedFileObjects")]
    [Preserve]
    public IList<AttachedFileObject> attachedFileObjects => _attachedFileObjects ??= GetListValue<AttachedFileObject>(nameof(attachedFileObjects));

    /// <summary>
    /// Realm creates instances through this parameterless constructor, and Preserve keeps it from
    /// being stripped.
    /// </summary>
    [Preserve]
    public ChecksheetBaseData()
    {
    }
}

/*
 * Defines one instrument record stored by Realm. It holds identifiers, descriptive text, a
 * two-value range, calibration settings, state flags, and lists of calibrations, check sheets and
 * PDF jobs recorded against the instrument. Every stored scalar property uses the same split: once
 * the object is managed by a Realm, reads and writes go through Realm's GetValue/SetValue
 * accessors, while a detached instance keeps values in private backing fields and raises
 * PropertyChanged itself. The Ignored properties build merged, lazily evaluated views over the
 * lists that drop entries flagged isDeleted, and the two count helpers consume those views.
 * GetFieldValue turns any public property, looked up by name, into text, with one composite field
 * computed specially.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Realms;
using UnityEngine;
using System.Linq;
using MongoDB.Bson;

[System.Serializable]
public class InstrumentObject : RealmObject, IExportableData
{
    /// <summary>
    /// A new instance is detached, so IsManaged is false here and the assignment lands in
    /// _isActive. A freshly constructed object therefore starts active, rather than with the bool
    /// default of false.
    /// </summary>
    public InstrumentObject() : base()
    {
        isActive = true;
    }
    
    /// <summary>
    /// Primary key, stored under the column name _id. On the managed path the setter calls
    /// SetValueUnique instead of SetValue, because Realm uses that accessor for primary-key
    /// columns.
    /// </summary>
    [PrimaryKey]
    [MapTo("_id")]
    public ObjectId ID { get {
            if (IsManaged) { return (ObjectId)this.GetValue("_id"); } 
            else { return _ID;} }
        set {
            if (IsManaged) { this.SetValueUnique("_id", value); } 
            else { _ID = value; RaisePropertyChanged("ID"); } } }

    /// <summary>
    /// The field initializer runs before the constructor body, so every detached instance already
    /// carries a newly generated ObjectId. An object added to a Realm without an explicit ID still
    /// gets its own key.
    /// </summary>
    ObjectId _ID = ObjectId.GenerateNewId();


    /// <summary>
    /// The MapTo string is the stored column name. Existing records are read by that exact string,
    /// so it must stay as written even if the C# property is renamed.
    /// </summary>
    [MapTo("clientIdentifier")]
    public string clientIdentifier { get {
            // The managed branch reads the stored column and casts it to the property type. The
            // detached branch only touches the backing field, so both branches must use the same
            // column name as the MapTo attribute above.
            if (IsManaged) { return (string)this.GetValue("clientIdentifier"); } 
            else { return _clientIdentifier;} }
        set {
            // PropertyChanged is raised by hand only on the detached path, where no Realm accessor
            // is involved. Every scalar property below repeats this getter/setter shape with its
            // own column name.
            if (IsManaged) { this.SetValue("clientIdentifier", value); } 
            else { _clientIdentifier = value; RaisePropertyChanged("clientIdentifier"); } } }

    string _clientIdentifier;



/// <summary>
/// Plain string columns like this one have no validation. Null is accepted on both paths and is
/// what a detached object returns until a value is assigned.
/// </summary>
[MapTo("plantIdentifier")]
    public string plantIdentifier { get {
            if (IsManaged) { return (string)this.GetValue("plantIdentifier"); } 
            else { return _plantIdentifier;} }
        set {
            if (IsManaged) { this.SetValue("plantIdentifier", value); } 
            else { _plantIdentifier = value; RaisePropertyChanged("plantIdentifier"); } } }

    string _plantIdentifier;



[MapTo("siteIdentifier")]
    public string siteIdentifier { get {
            if (IsManaged) { return (string)this.GetValue("siteIdentifier"); } 
            else { return _siteIdentifier;} }
        set {
            if (IsManaged) { this.SetValue("siteIdentifier", value); } 
            else { _siteIdentifier = value; RaisePropertyChanged("siteIdentifier"); } } }

    string _siteIdentifier;



[MapTo("tagIdentifier")]
    public string tagIdentifier { get {
            if (IsManaged) { return (string)this.GetValue("tagIdentifier"); } 
            else { return _tagIdentifier;} }
        set {
            if (IsManaged) { this.SetValue("tagIdentifier", value); } 
            else { _tagIdentifier = value; RaisePropertyChanged("tagIdentifier"); } } }

    string _tagIdentifier;



[MapTo("tagDescription")]
    public string tagDescription { get {
            if (IsManaged) { return (string)this.GetValue("tagDescription"); } 
            else { return _tagDescription;} }
        set {
            if (IsManaged) { this.SetValue("tagDescription", value); } 
            else { _tagDescription = value; RaisePropertyChanged("tagDescription"); } } }

    string _tagDescription;



[MapTo("manufacturer")]
    public string manufacturer { get {
            if (IsManaged) { return (string)this.GetValue("manufacturer"); } 
            else { return _manufacturer;} }
        set {
            if (IsManaged) { this.SetValue("manufacturer", value); } 
            else { _manufacturer = value; RaisePropertyChanged("manufacturer"); } } }

    string _manufacturer;



[MapTo("model")]
    public string model { get {
            if (IsManaged) { return (string)this.GetValue("model"); } 
            else { return _model;} }
        set {
            if (IsManaged) { this.SetValue("model", value); } 
            else { _model = value; RaisePropertyChanged("model"); } } }

    string _model;



[MapTo("serialNumber")]
    public string serialNumber { get {
            if (IsManaged) { return (string)this.GetValue("serialNumber"); } 
            else { return _serialNumber;} }
        set {
            if (IsManaged) { this.SetValue("serialNumber", value); } 
            else { _serialNumber = value; RaisePropertyChanged("serialNumber"); } } }

    string _serialNumber;



/// <summary>
/// First value of the range pair. The range property and the inputSignal case of GetFieldValue both
/// print it before the dash.
/// </summary>
[MapTo("rangeX")]
    public float rangeX { get {
            // The managed getter casts the stored value to float, so a detached object and a
            // stored one both return a float; a new object reports 0 until set.
            if (IsManaged) { return (float)this.GetValue("rangeX"); } 
            else { return _rangeX;} }
        set {
            if (IsManaged) { this.SetValue("rangeX", value); } 
            else { _rangeX = value; RaisePropertyChanged("rangeX"); } } }

    float _rangeX;



/// <summary>
/// Second value of the range pair. In the inputSignal text it sits between the dash and rangeValue.
/// </summary>
[MapTo("rangeY")]
    public float rangeY { get {
            if (IsManaged) { return (float)this.GetValue("rangeY"); } 
            else { return _rangeY;} }
        set {
            if (IsManaged) { this.SetValue("rangeY", value); } 
            else { _rangeY = value; RaisePropertyChanged("rangeY"); } } }

    float _rangeY;

    /// <summary>
    /// Not persisted; it is rebuilt from rangeX and rangeY on every read. For example, rangeX 4 and
    /// rangeY 20 give Vector2(4, 20).
    /// </summary>
    [Ignored]
    public Vector2 range
    {
        get { return new Vector2(rangeX, rangeY); }
        // The setter writes the two components through their own properties, one after the other.
        // On a managed object both writes go to the Realm, so they must happen inside a write
        // transaction, as any Realm write must.
        set
        {
            rangeX = value.x;
            rangeY = value.y;
        }
    }



/// <summary>
/// Suffix for the range text. GetFieldValue appends it straight after rangeY with no separator, so
/// any spacing must be part of the stored string itself.
/// </summary>
[MapTo("rangeValue")]
    public string rangeValue { get {
            if (IsManaged) { return (string)this.GetValue("rangeValue"); } 
            else { return _rangeValue;} }
        set {
            if (IsManaged) { this.SetValue("rangeValue", value); } 
            else { _rangeValue = value; RaisePropertyChanged("rangeValue"); } } }

    string _rangeValue;



[MapTo("size")]
    public string size { get {
            if (IsManaged) { return (string)this.GetValue("size"); } 
            else { return _size;} }
        set {
            if (IsManaged) { this.SetValue("size", value); } 
            else { _size = value; RaisePropertyChanged("size"); } } }

    string _size;



[MapTo("fluid")]
    public string fluid { get {
            if (IsManaged) { return (string)this.GetValue("fluid"); } 
            else { return _fluid;} }
        set {
            if (IsManaged) { this.SetValue("fluid", value); } 
            else { _fluid = value; RaisePropertyChanged("fluid"); } } }

    string _fluid;



[MapTo("mechanicalConnection")]
    public string mechanicalConnection { get {
            if (IsManaged) { return (string)this.GetValue("mechanicalConnection"); } 
            else { return _mechanicalConnection;} }
        set {
            if (IsManaged) { this.SetValue("mechanicalConnection", value); } 
            else { _mechanicalConnection = value; RaisePropertyChanged("mechanicalConnection"); } } }

    string _mechanicalConnection;



/// <summary>
/// Stored as a whole number of months. A detached object reports 0 until the value is set.
/// </summary>
[MapTo("calibrationDueEveryXMonthes")]
    public int calibrationDueEveryXMonthes { get {
            if (IsManaged) { return (int)this.GetValue("calibrationDueEveryXMonthes"); } 
            else { return _calibrationDueEveryXMonthes;} }
        set {
            if (IsManaged) { this.SetValue("calibrationDueEveryXMonthes", value); } 
            else { _calibrationDueEveryXMonthes = value; RaisePropertyChanged("calibrationDueEveryXMonthes"); } } }

    int _calibrationDueEveryXMonthes;



/// <summary>
/// Integer count, defaulting to 0 on a detached object. No shown code checks it against the number
/// of entries in the calibration lists.
/// </summary>
[MapTo("calibrationPoints")]
    public int calibrationPoints { get {
            if (IsManaged) { return (int)this.GetValue("calibrationPoints"); } 
            else { return _calibrationPoints;} }
        set {
            if (IsManaged) { this.SetValue("calibrationPoints", value); } 
            else { _calibrationPoints = value; RaisePropertyChanged("calibrationPoints"); } } }

    int _calibrationPoints;



[MapTo("genericDescription")]
    public string genericDescription { get {
            if (IsManaged) { return (string)this.GetValue("genericDescription"); } 
            else { return _genericDescription;} }
        set {
            if (IsManaged) { this.SetValue("genericDescription", value); } 
            else { _genericDescription = value; RaisePropertyChanged("genericDescription"); } } }

    string _genericDescription;



[MapTo("description")]
    public string description { get {
            if (IsManaged) { return (string)this.GetValue("description"); } 
            else { return _description;} }
        set {
            if (IsManaged) { this.SetValue("description", value); } 
            else { _description = value; RaisePropertyChanged("description"); } } }

    string _description;



[MapTo("location")]
    public string location { get {
            if (IsManaged) { return (string)this.GetValue("location"); } 
            else { return _location;} }
        set {
            if (IsManaged) { this.SetValue("location", value); } 
            else { _location = value; RaisePropertyChanged("location"); } } }

    string _location;



[MapTo("subArea")]
    public string subArea { get {
            if (IsManaged) { return (string)this.GetValue("subArea"); } 
            else { return _subArea;} }
        set {
            if (IsManaged) { this.SetValue("subArea", value); } 
            else { _subArea = value; RaisePropertyChanged("subArea"); } } }

    string _subArea;



[MapTo("additonalComments")]
    public string additonalComments { get {
            if (IsManaged) { return (string)this.GetValue("additonalComments"); } 
            else { return _additonalComments;} }
        set {
            if (IsManaged) { this.SetValue("additonalComments", value); } 
            else { _additonalComments = value; RaisePropertyChanged("additonalComments"); } } }

    string _additonalComments;



[MapTo("servicesNotes")]
    public string servicesNotes { get {
            if (IsManaged) { return (string)this.GetValue("servicesNotes"); } 
            else { return _servicesNotes;} }
        set {
            if (IsManaged) { this.SetValue("servicesNotes", value); } 
            else { _servicesNotes = value; RaisePropertyChanged("servicesNotes"); } } }

    string _servicesNotes;



[MapTo("inputSourceNotes")]
    public string inputSourceNotes { get {
            if (IsManaged) { return (string)this.GetValue("inputSourceNotes"); } 
            else { return _inputSourceNotes;} }
        set {
            if (IsManaged) { this.SetValue("inputSourceNotes", value); } 
            else { _inputSourceNotes = value; RaisePropertyChanged("inputSourceNotes"); } } }

    string _inputSourceNotes;



[MapTo("outputSourceNotes")]
    public string outputSourceNotes { get {
            if (IsManaged) { return (string)this.GetValue("outputSourceNotes"); } 
            else { return _outputSourceNotes;} }
        set {
            if (IsManaged) { this.SetValue("outputSourceNotes", value); } 
            else { _outputSourceNotes = value; RaisePropertyChanged("outputSourceNotes"); } } }

    string _outputSourceNotes;

    /// <summary>
    /// Same managed/detached pattern as the other string columns, only laid out over more lines.
    /// </summary>
    [MapTo("equipmentCode")]
    public string equipmentCode
    {
        get
        {
            if (IsManaged) { return (string)this.GetValue("equipmentCode"); }
            else { return _equipmentCode; }
        }
        set
        {
            if (IsManaged) { this.SetValue("equipmentCode", value); }
            else { _equipmentCode = value; RaisePropertyChanged("equipmentCode"); }
        }
    }

    string _equipmentCode;

    
[MapTo("assetNumber")]
    public string assetNumber { get {
            if (IsManaged) { return (string)this.GetValue("assetNumber"); } 
            else { return _assetNumber;} }
        set {
            if (IsManaged) { this.SetValue("assetNumber", value); } 
            else { _assetNumber = value; RaisePropertyChanged("assetNumber"); } } }

    string _assetNumber;



[MapTo("drawingReference")]
    public string drawingReference { get {
            if (IsManaged) { return (string)this.GetValue("drawingReference"); } 
            else { return _drawingReference;} }
        set {
            if (IsManaged) { this.SetValue("drawingReference", value); } 
            else { _drawingReference = value; RaisePropertyChanged("drawingReference"); } } }

    string _drawingReference;

    
[MapTo("function")]
    public string function { get {
            if (IsManaged) { return (string)this.GetValue("function"); } 
            else { return _function;} }
        set {
            if (IsManaged) { this.SetValue("function", value); } 
            else { _function = value; RaisePropertyChanged("function"); } } }

    string _function;

    
[MapTo("failOutputState")]
    public string failOutputState { get {
            if (IsManaged) { return (string)this.GetValue("failOutputState"); } 
            else { return _failOutputState;} }
        set {
            if (IsManaged) { this.SetValue("failOutputState", value); } 
            else { _failOutputState = value; RaisePropertyChanged("failOutputState"); } } }

    string _failOutputState;

    
[MapTo("productContact")]
    public string productContact { get {
            if (IsManaged) { return (string)this.GetValue("productContact"); } 
            else { return _productContact;} }
        set {
            if (IsManaged) { this.SetValue("productContact", value); } 
            else { _productContact = value; RaisePropertyChanged("productContact"); } } }

    string _productContact;

    
[MapTo("supplier")]
    public string supplier { get {
            if (IsManaged) { return (string)this.GetValue("supplier"); } 
            else { return _supplier;} }
        set {
            if (IsManaged) { this.SetValue("supplier", value); } 
            else { _supplier = value; RaisePropertyChanged("supplier"); } } }

    string _supplier;

    
[MapTo("alternativePart")]
    public string alternativePart { get {
            if (IsManaged) { return (string)this.GetValue("alternativePart"); } 
            else { return _alternativePart;} }
        set {
            if (IsManaged) { this.SetValue("alternativePart", value); } 
            else { _alternativePart = value; RaisePropertyChanged("alternativePart"); } } }

    string _alternativePart;

    
[MapTo("spareRequired")]
    public string spareRequired { get {
            if (IsManaged) { return (string)this.GetValue("spareRequired"); } 
            else { return _spareRequired;} }
        set {
            if (IsManaged) { this.SetValue("spareRequired", value); } 
            else { _spareRequired = value; RaisePropertyChanged("spareRequired"); } } }

    string _spareRequired;

    
[MapTo("plcFailState")]
    public string plcFailState { get {
            if (IsManaged) { return (string)this.GetValue("plcFailState"); } 
            else { return _plcFailState;} }
        set {
            if (IsManaged) { this.SetValue("plcFailState", value); } 
            else { _plcFailState = value; RaisePropertyChanged("plcFailState"); } } }

    string _plcFailState;

    
/// <summary>
/// Boolean column, false on a new detached object, since the constructor sets only isActive.
/// </summary>
[MapTo("analogConnection")]
    public bool analogConnection { get {
            if (IsManaged) { return (bool)this.GetValue("analogConnection"); } 
            else { return _analogConnection;} }
        set {
            if (IsManaged) { this.SetValue("analogConnection", value); } 
            else { _analogConnection = value; RaisePropertyChanged("analogConnection"); } } }

    bool _analogConnection;




    /// <summary>
    /// On a detached object this starts at default(DateTimeOffset). Nothing in this class sets it
    /// when other properties change, so callers must update it themselves.
    /// </summary>
    [MapTo("lastModificationDate")]
    public DateTimeOffset lastModificationDate { get {
            if (IsManaged) { return (DateTimeOffset)this.GetValue("lastModificationDate"); } 
            else { return _lastModificationDate;} }
        set {
            if (IsManaged) { this.SetValue("lastModificationDate", value); } 
            else { _lastModificationDate = value; RaisePropertyChanged("lastModificationDate"); } } }

    DateTimeOffset _lastModificationDate;

    /// <summary>
    /// Boolean flag, false by default; no logic in this class reads it.
    /// </summary>
    [MapTo("shut")]
    public bool shut { get {
            if (IsManaged) { return (bool)this.GetValue("shut"); } 
            else { return _shut;} }
        set {
            if (IsManaged) { this.SetValue("shut", value); } 
            else { _shut = value; RaisePropertyChanged("shut"); } } }

    bool _shut;

    /// <summary>
    /// The constructor defaults this to true for new objects. None of the filtered views below
    /// check it; they filter only on each entry's isDeleted.
    /// </summary>
    [MapTo("isActive")]
    public bool isActive { get {
            if (IsManaged) { return (bool)this.GetValue("isActive"); } 
            else { return _isActive;} }
        set {
            if (IsManaged) { this.SetValue("isActive", value); } 
            else { _isActive = value; RaisePropertyChanged("isActive"); } } }

    bool _isActive;



    /// <summary>
    /// The ??= stores the first list GetListValue returns, so later reads reuse that same instance
    /// without calling the accessor again. The seven list properties below follow the same pattern.
    /// </summary>
    public IList<TransmitterCalibrationDataObject> performedTransmitterCalibrations => _performedTransmitterCalibrations ??= this.GetListValue<TransmitterCalibrationDataObject>("performedTransmitterCalibrations");

    IList<TransmitterCalibrationDataObject> _performedTransmitterCalibrations;



    public IList<ControlValveCalibrationDataObject> performedControlValveCalibrations => _performedControlValveCalibrations ??= this.GetListValue<ControlValveCalibrationDataObject>("performedControlValveCalibrations");

    IList<ControlValveCalibrationDataObject> _performedControlValveCalibrations;



    public IList<DigitalSwitchCalibrationDataObject> performedDigitalSwitchCalibrations => _performedDigitalSwitchCalibrations ??= this.GetListValue<DigitalSwitchCalibrationDataObject>("performedDigitalSwitchCalibrations");

    IList<DigitalSwitchCalibrationDataObject> _performedDigitalSwitchCalibrations;



    public IList<PDFCalibrationDataObject> performedPDFCalibrations => _performedPDFCalibrations ??= this.GetListValue<PDFCalibrationDataObject>("performedPDFCalibrations");

    IList<PDFCalibrationDataObject> _performedPDFCalibrations;



    /// <summary>
    /// The list exposes the stored entries with no filtering. Soft-deleted entries stay here and
    /// are dropped only by the Ignored views further down.
    /// </summary>
    public IList<CheckSheetHazardousArea> performedCheckSheetHA => _performedCheckSheetHA ??= this.GetListValue<CheckSheetHazardousArea>("performedCheckSheetHA");

    IList<CheckSheetHazardousArea> _performedCheckSheetHA;



    public IList<CheckSheetLoop> performedCheckSheetLoop => _performedCheckSheetLoop ??= this.GetListValue<CheckSheetLoop>("performedCheckSheetLoop");

    IList<CheckSheetLoop> _performedCheckSheetLoop;



    /// <summary>
    /// These entries feed performedCheckSheets and AllPerformedActivities, but neither calibration
    /// view.
    /// </summary>
    public IList<CheckSheetWindowPair> performedGenericChecksheets => _performedGenericChecksheets ??= this.GetListValue<CheckSheetWindowPair>("performedGenericChecksheets");

    IList<CheckSheetWindowPair> _performedGenericChecksheets;


    /// <summary>
    /// PDF jobs are counted only in AllPerformedActivities; they appear in neither calibration view
    /// nor performedCheckSheets.
    /// </summary>
    public IList<JobPDFObject> pdfJobs => _pdfJobs ??= this.GetListValue<JobPDFObject>("pdfJobs");

    IList<JobPDFObject> _pdfJobs;


    /// <summary>
    /// Not persisted. It concatenates the four calibration lists in order (transmitter, control
    /// valve, digital switch, PDF) and keeps entries whose isDeleted is false. Cast assumes each
    /// element implements ICalibrationDataObject. The query is deferred, so each enumeration reads
    /// the lists again and sees their current contents.
    /// </summary>
    [Ignored]
    public IEnumerable<ICalibrationDataObject> performedCalibrations => performedTransmitterCalibrations.Cast<ICalibrationDataObject>()
        .Concat(performedControlValveCalibrations.Cast<ICalibrationDataObject>())
        .Concat(performedDigitalSwitchCalibrations.Cast<ICalibrationDataObject>())
        .Concat(performedPDFCalibrations.Cast<ICalibrationDataObject>())
        .Where(c => !c.isDeleted);

    /// <summary>
    /// Same as performedCalibrations, but without the PDF calibration list; its other three lists,
    /// order and isDeleted filter are unchanged.
    /// </summary>
    [Ignored]
    public IEnumerable<ICalibrationDataObject> performedCalibrationsExclPDF => performedTransmitterCalibrations.Cast<ICalibrationDataObject>()
        .Concat(performedControlValveCalibrations.Cast<ICalibrationDataObject>())
        .Concat(performedDigitalSwitchCalibrations.Cast<ICalibrationDataObject>())
        .Where(c => !c.isDeleted);

    /// <summary>
    /// Merges the hazardous-area, loop and generic check-sheet lists in that order and drops
    /// deleted entries. Like the other views it is re-evaluated on every enumeration.
    /// </summary>
    [Ignored]
    public IEnumerable<ICheckSheetCommonObject> performedCheckSheets => performedCheckSheetHA.Cast<ICheckSheetCommonObject>()
           .Concat(performedCheckSheetLoop.Cast<ICheckSheetCommonObject>())
           .Concat(performedGenericChecksheets.Cast<ICheckSheetCommonObject>())
           .Where(s => !s.isDeleted);

    /// <summary>
    /// Spans all eight lists as IDataObject, with pdfJobs placed before the generic check sheets,
    /// and drops deleted entries. An instance whose only non-deleted entry is a PDF job still
    /// counts as having activity here.
    /// </summary>
    [Ignored]
    public IEnumerable<IDataObject> AllPerformedActivities => performedTransmitterCalibrations.Cast<IDataObject>()
        .Concat(performedControlValveCalibrations.Cast<IDataObject>())
        .Concat(performedDigitalSwitchCalibrations.Cast<IDataObject>())
        .Concat(performedPDFCalibrations.Cast<IDataObject>())
        .Concat(performedCheckSheetHA.Cast<IDataObject>())
        .Concat(performedCheckSheetLoop.Cast<IDataObject>())
        .Concat(pdfJobs.Cast<IDataObject>())
        .Concat(performedGenericChecksheets.Cast<IDataObject>())
        .Where(o => !o.isDeleted);

    /// <summary>
    /// Any() stops at the first non-deleted entry it finds, so this check does not walk every list
    /// when activity exists early on.
    /// </summary>
    public bool AnyActivityPerformed()
    {
        return AllPerformedActivities.Any();
    }

    /// <summary>
    /// Count() enumerates every non-deleted calibration before comparing with 0. The result matches
    /// performedCalibrations.Any(), but it always walks all four calibration lists.
    /// </summary>
    public bool CalibrationsPerformed()
    {
        return performedCalibrations.Count() > 0;
    }

    /// <summary>
    /// Returns a property's value as text, or null when no public instance property has that exact,
    /// case-sensitive name, or when its value is null. A null fieldName throws at the Equals call.
    /// Because the method is virtual and GetType() returns the runtime type, properties declared in
    /// derived classes are found too.
    /// </summary>
    public virtual string GetFieldValue(string fieldName)
    {
        // Logs every lookup through Unity's Debug.Log.
        Debug.Log("looking for field" + fieldName);
        // inputSignal has no matching property and is built from the range instead. For example,
        // range (4, 20) with rangeValue "mA" gives "4-20mA". The float-to-string conversion
        // follows the current culture, so decimal separators vary by locale.
        if (fieldName.Equals("inputSignal"))
            return range.x + "-" + range.y+ rangeValue;
        // Reflection finds both stored and Ignored properties. For a non-string value such as the
        // range Vector2, the result is whatever that type's ToString returns.
        System.Reflection.PropertyInfo propertyInfo = GetType().GetProperty(fieldName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
        if (propertyInfo != null)
        {
            object value = propertyInfo.GetValue(this);
            if (value != null)
                return value.ToString();
        }
        // Reached both when the name matches no property and when the matched property holds null,
        // so callers cannot tell the two cases apart.
        return null;

    }

}

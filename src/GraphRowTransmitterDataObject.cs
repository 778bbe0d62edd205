/*
 * Stores one transmitter graph row as a Realm object keyed by an ObjectId, with float readings,
 * two pass flags and two unit labels. While the object is unmanaged, each property reads and
 * writes a private backing field. Once it is managed, each property goes through the Realm store
 * under its mapped column name. The constructor taking a GraphRowTransmitter fills an unmanaged
 * copy from a chart row. The nested RealmHelper, named in the WovenAttribute, creates instances,
 * copies the backing fields into the store and reports the primary key.
 */
using System;
using Realms;
using MongoDB.Bson;

[System.Serializable]
[Realms.WovenAttribute(typeof(GraphRowTransmitterDataObject.RealmHelper))]
[Realms.Preserve(AllMembers = true)]
public class GraphRowTransmitterDataObject : RealmObject
{
    
    /// <summary>
    /// These backing fields hold the values only while the object is unmanaged; once IsManaged is
    /// true, the getters read the store and ignore these fields.
    /// </summary>
    private float _inputPercentage;
    private float _inputBar;
    private float _idealMa;
    private float _foundMa;
    private float _foundUnits;
    private float _foundHMI;
    private float _leftMA;
    private float _leftUnits;
    private float _leftHMI;
    private float _foundError;
    private float _leftError;
    private bool _leftPass;
    private bool _foundPass;
    private string _inputUnits;
    private string _outputUnits;

    /// <summary>
    /// The field initializer gives every new instance a fresh ObjectId, so a row already has a key
    /// before any caller sets ID. This includes instances made by either constructor.
    /// </summary>
    private ObjectId _ID = ObjectId.GenerateNewId();

    [Realms.PrimaryKey]
    [Realms.MapTo("_id")]
    [PropertyChanged.DoNotNotify]
    [Realms.Preserve]
    [Realms.WovenProperty]
    public ObjectId ID
    {
        // A managed object reads the key from the "_id" column, while an unmanaged one returns the
        // backing field.
        get { return IsManaged ? (ObjectId)this.GetValue("_id") : _ID; }
	    set {
	        if (!IsManaged) {
	            _ID = value;
                RaisePropertyChanged("ID");
            }
            else {
                // For the primary key, the managed write uses SetValueUnique rather than the
                // SetValue used by every other property.
                this.SetValueUnique("_id", value);
            }
        }
    }
    
    [Realms.MapTo("inputPercentage")]
    [PropertyChanged.DoNotNotify]
    [Realms.Preserve]
    [Realms.WovenProperty]
    public float inputPercentage {
        // Every property below follows this shape. An unmanaged object stores the value in its
        // backing field and raises PropertyChanged itself, with automatic notification turned off
        // by DoNotNotify. A managed object reads through GetValue by column name and converts the
        // result to the property type.
        get { return IsManaged ? (float)this.GetValue("inputPercentage") : _inputPercentage; }
        set { if (!IsManaged) {                 _inputPercentage = value;
                RaisePropertyChanged("inputPercentage");
            }
            else { this.SetValue("inputPercentage", value); } }
    }
    
    /// <summary>
    /// Sets nothing beyond the ObjectId from the field initializer; RealmHelper.CreateInstance
    /// builds instances through this constructor.
    /// </summary>
    [Realms.Preserve]
    public GraphRowTransmitterDataObject()
    {
    }
    
    [Realms.MapTo("inputBar")]
    [PropertyChanged.DoNotNotify]
    [Realms.Preserve]
    [Realms.WovenProperty]
    public float inputBar {
        get { return IsManaged ? (float)this.GetValue("inputBar") : _inputBar; }
        set { if (!IsManaged) {                 _inputBar = value;
                RaisePropertyChanged("inputBar");
            }
            else { this.SetValue("inputBar", value); } }
    }
    
    [Realms.MapTo("idealMa")]
    [PropertyChanged.DoNotNotify]
    [Realms.Preserve]
    [Realms.WovenProperty]
    public float idealMa {
        get { return IsManaged ? (float)this.GetValue("idealMa") : _idealMa; }
        set { if (!IsManaged) {                 _idealMa = value;
                RaisePropertyChanged("idealMa");
            }
            else { this.SetValue("idealMa", value); } }
    }
    
    [Realms.MapTo("foundMa")]
    [PropertyChanged.DoNotNotify]
    [Realms.Preserve]
    [Realms.WovenProperty]
    public float foundMa {
        get { return IsManaged ? (float)this.GetValue("foundMa") : _foundMa; }
        set { if (!IsManaged) {                 _foundMa = value;
                RaisePropertyChanged("foundMa");
            }
            else { this.SetValue("foundMa", value); } }
    }
    
    [Realms.MapTo("foundUnits")]
    [PropertyChanged.DoNotNotify]
    [Realms.Preserve]
    [Realms.WovenProperty]
    public float foundUnits {
        get { return IsManaged ? (float)this.GetValue("foundUnits") : _foundUnits; }
        set { if (!IsManaged) {                 _foundUnits = value;
                RaisePropertyChanged("foundUnits");
            }
            else { this.SetValue("foundUnits", value); } }
    }
    
    [Realms.MapTo("foundHMI")]
    [PropertyChanged.DoNotNotify]
    [Realms.Preserve]
    [Realms.WovenProperty]
    public float foundHMI {
        get { return IsManaged ? (float)this.GetValue("foundHMI") : _foundHMI; }
        set { if (!IsManaged) {                 _foundHMI = value;
                RaisePropertyChanged("foundHMI");
            }
            else { this.SetValue("foundHMI", value); } }
    }
    
    [Realms.MapTo("leftMA")]
    [PropertyChanged.DoNotNotify]
    [Realms.Preserve]
    [Realms.WovenProperty]
    public float leftMA {
        get { return IsManaged ? (float)this.GetValue("leftMA") : _leftMA; }
        set { if (!IsManaged) {                 _leftMA = value;
                RaisePropertyChanged("leftMA");
            }
            else { this.SetValue("leftMA", value); } }
    }
    
    [Realms.MapTo("leftUnits")]
    [PropertyChanged.DoNotNotify]
    [Realms.Preserve]
    [Realms.WovenProperty]
    public float leftUnits {
        get { return IsManaged ? (float)this.GetValue("leftUnits") : _leftUnits; }
        set { if (!IsManaged) {                 _leftUnits = value;
                RaisePropertyChanged("leftUnits");
            }
            else { this.SetValue("leftUnits", value); } }
    }
    
    [Realms.MapTo("leftHMI")]
    [PropertyChanged.DoNotNotify]
    [Realms.Preserve]
    [Realms.WovenProperty]
    public float leftHMI {
        get { return IsManaged ? (float)this.GetValue("leftHMI") : _leftHMI; }
        set { if (!IsManaged) {                 _leftHMI = value;
                RaisePropertyChanged("leftHMI");
            }
            else { this.SetValue("leftHMI", value); } }
    }
    
    [Realms.MapTo("foundError")]
    [PropertyChanged.DoNotNotify]
    [Realms.Preserve]
    [Realms.WovenProperty]
    public float foundError {
        get { return IsManaged ? (float)this.GetValue("foundError") : _foundError; }
        set { if (!IsManaged) {                 _foundError = value;
                RaisePropertyChanged("foundError");
            }
            else { this.SetValue("foundError", value); } }
    }
    
    [Realms.MapTo("leftError")]
    [PropertyChanged.DoNotNotify]
    [Realms.Preserve]
    [Realms.WovenProperty]
    public float leftError {
        get { return IsManaged ? (float)this.GetValue("leftError") : _leftError; }
        set { if (!IsManaged) {                 _leftError = value;
                RaisePropertyChanged("leftError");
            }
            else { this.SetValue("leftError", value); } }
    }
    
    [Realms.MapTo("leftPass")]
    [PropertyChanged.DoNotNotify]
    [Realms.Preserve]
    [Realms.WovenProperty]
    public bool leftPass {
        get { return IsManaged ? (bool)this.GetValue("leftPass") : _leftPass; }
        set { if (!IsManaged) {                 _leftPass = value;
                RaisePropertyChanged("leftPass");
            }
            else { this.SetValue("leftPass", value); } }
    }
    
    [Realms.MapTo("foundPass")]
    [PropertyChanged.DoNotNotify]
    [Realms.Preserve]
    [Realms.WovenProperty]
    public bool foundPass {
        get { return IsManaged ? (bool)this.GetValue("foundPass") : _foundPass; }
        set { if (!IsManaged) {                 _foundPass = value;
                RaisePropertyChanged("foundPass");
            }
            else { this.SetValue("foundPass", value); } }
    }
    
    [Realms.MapTo("inputUnits")]
    [PropertyChanged.DoNotNotify]
    [Realms.Preserve]
    [Realms.WovenProperty]
    public string inputUnits {
        get { return IsManaged ? (string)this.GetValue("inputUnits") : _inputUnits; }
        set { if (!IsManaged) {                 _inputUnits = value;
                RaisePropertyChanged("inputUnits");
            }
            else { this.SetValue("inputUnits", value); } }
    }
    
    [Realms.MapTo("outputUnits")]
    [PropertyChanged.DoNotNotify]
    [Realms.Preserve]
    [Realms.WovenProperty]
    public string outputUnits {
        get { return IsManaged ? (string)this.GetValue("outputUnits") : _outputUnits; }
        set { if (!IsManaged) {                 _outputUnits = value;
                RaisePropertyChanged("outputUnits");
            }
            else { this.SetValue("outputUnits", value); } }
    }
    
    /// <summary>
    /// Builds an unmanaged row from the chart row on screen. Every field of t that is read must be
    /// non-null, or this throws.
    /// </summary>
    public GraphRowTransmitterDataObject (GraphRowTransmitter t) {
        // Each float is the parsed value of the matching field of t. Assignment order does not
        // matter, because the new object is unmanaged and each setter only stores into its backing
        // field.
        this.inputPercentage = t.inputPercentage.parsed;
        this.inputBar = t.inputBar.parsed;
        this.idealMa = t.idealMa.parsed;
        this.foundUnits = t.foundUnits.parsed;
        this.foundMa = t.foundMa.parsed;
        this.foundHMI = t.foundHMI.parsed;
        this.leftMA = t.leftMA.parsed;
        this.leftHMI = t.leftHMI.parsed;
        this.leftUnits = t.leftUnits.parsed;
        this.foundError = t.foundError.parsed;
        this.leftError = t.leftError.parsed;
        // The match is exact and case-sensitive, so any other text, such as "pass" or "Fail", or a
        // null text, gives false.
        this.leftPass = t.leftPass.value.text == "Pass" ? true : false;
        this.foundPass = t.foundPass.value.text == "Pass" ? true : false;
        // The unit labels come from Constants rather than from t, so each row built here carries
        // whatever Constants holds at that moment.
        this.inputUnits = Constants.inputValue;
        this.outputUnits = Constants.outputValue;
    }

    /// <summary>
    /// Gives Realm a way to create instances of this type, push their unmanaged values into the
    /// store and read their primary key.
    /// </summary>
    private class RealmHelper : Realms.Weaving.IRealmObjectHelper
    {
        public IRealmObjectBase CreateInstance() => new GraphRowTransmitterDataObject();

        /// <summary>
        /// Returns no accessor; reads and writes on a managed object go through GetValue and
        /// SetValue in the properties instead.
        /// </summary>
        public Realms.ManagedAccessor CreateAccessor() => null;

        [Realms.Preserve]
	    public void CopyToRealm(IRealmObjectBase instance, bool update, bool skipDefaults) 
	    {
	        // Each assignment below passes a backing field through its property setter. The value
	        // reaches the store only if the instance is already managed; on an unmanaged instance,
	        // the setter would just write the field back to itself.
	        var typedInstance = (GraphRowTransmitterDataObject)instance;
	        // When skipDefaults is false, every field is written. When it is true, a field equal
	        // to its type default is skipped: 0f and -0f for floats (they compare equal), false
	        // for bools and null for strings, while NaN is still written. For example, with
	        // skipDefaults true, _foundError = 0 and _leftError = 1.5, only leftError is written.
	        if (!skipDefaults || typedInstance._inputPercentage != default) { typedInstance.inputPercentage = typedInstance._inputPercentage; }
            if (!skipDefaults || typedInstance._inputBar != default) { typedInstance.inputBar = typedInstance._inputBar; }
            if (!skipDefaults || typedInstance._idealMa != default) { typedInstance.idealMa = typedInstance._idealMa; }
            if (!skipDefaults || typedInstance._foundMa != default) { typedInstance.foundMa = typedInstance._foundMa; }
            if (!skipDefaults || typedInstance._foundUnits != default) { typedInstance.foundUnits = typedInstance._foundUnits; }
            if (!skipDefaults || typedInstance._foundHMI != default) { typedInstance.foundHMI = typedInstance._foundHMI; }
            if (!skipDefaults || typedInstance._leftMA != default) { typedInstance.leftMA = typedInstance._leftMA; }
            if (!skipDefaults || typedInstance._leftUnits != default) { typedInstance.leftUnits = typedInstance._leftUnits; }
            if (!skipDefaults || typedInstance._leftHMI != default) { typedInstance.leftHMI = typedInstance._leftHMI; }
            if (!skipDefaults || typedInstance._foundError != default) { typedInstance.foundError = typedInstance._foundError; }
            if (!skipDefaults || typedInstance._leftError != default) { typedInstance.leftError = typedInstance._leftError; }
            if (!skipDefaults || typedInstance._leftPass != default) { typedInstance.leftPass = typedInstance._leftPass; }
            if (!skipDefaults || typedInstance._foundPass != default) { typedInstance.foundPass = typedInstance._foundPass; }
            // The ID is not copied in this method; its value is exposed only through
            // TryGetPrimaryKeyValue below.
            if (!skipDefaults || typedInstance._inputUnits != default) { typedInstance.inputUnits = typedInstance._inputUnits; }
            if (!skipDefaults || typedInstance._outputUnits != default) { typedInstance.outputUnits = typedInstance._outputUnits; }
	    }

	    [Realms.Preserve]
	    public bool TryGetPrimaryKeyValue(IRealmObjectBase instance, out RealmValue value)
	    {
	        // Returns the ID property, which for an unmanaged instance is the backing field filled
	        // at construction. The method always returns true, so it reports a key for every
	        // instance.
	        value = ((GraphRowTransmitterDataObject)instance).ID;
	        return true;
	    }

	    [Realms.Preserve]
	    public RealmHelper()
	    {
	    }
	}
}

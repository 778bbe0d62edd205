/*
 * Holds the calibration fields that every calibration type shares, as a Realm object, and fills
 * them from the calibration screens. Each persisted property reads and writes through Realm by its
 * mapped name once the object is managed. Otherwise it uses a private backing field and raises its
 * own change notification. The Set overloads copy text, toggle and dropdown values from a view
 * into these properties. The transmitter, control valve and digital switch overloads take date,
 * mode and range data. The equipment overload takes the technician, test gear, due period, error,
 * points and notes, and adds range data by checking the view's runtime type.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using Realms;
using MongoDB.Bson;

/**
 * This object contains base data that is common to all calibration types. */
    
[Realms.Preserve(AllMembers = true)]
public class BaseCalibrationDataObject : RealmObject, IHasAttachedFiles
{
	/// <summary>
	/// Primary key mapped to _id; on a managed object the setter uses SetValueUnique rather than
	/// SetValue, the accessor Realm provides for primary-key fields.
	/// </summary>
	[MapTo("_id"), PrimaryKey]
    [Realms.Preserve]
    public ObjectId ID { 
    	get {
    	// Managed means the object belongs to a Realm, so the stored value is read from there; an
    	// unmanaged object only has the backing field.
    	if (IsManaged)
            return (ObjectId)this.GetValue("_id");
        else
            return _ID;
    	} 
    	set {
          if (this.IsManaged)
      			this.SetValueUnique("_id", value);
          else
          {
            this._ID = value;
            // Realm sends no notifications for unmanaged objects, so the setter raises
            // PropertyChanged itself, using the C# property name.
            this.RaisePropertyChanged("ID");
          }
      	}
    }
      /// <summary>
      /// Each new instance starts with a freshly generated id, so an unmanaged object already has a
      /// distinct key before it is added to a Realm.
      /// </summary>
      private ObjectId _ID = ObjectId.GenerateNewId();
    
    /**
     * The calibration technician
     * */
	[MapTo("calibrationBy")]
	[Realms.Preserve]
    public UserObject calibrationConductedBy  {
		
        // Same managed/unmanaged split as ID; reads the linked user object under the mapped name
        // calibrationBy.
        get {
        if (IsManaged)
            return (UserObject)this.GetValue("calibrationBy");
        else
            return _calibrationConductedBy;
      }
      set {
            // On a managed object Realm accepts this write only inside a write transaction, and
            // the same holds for every setter below.
            if (this.IsManaged)
                
                this.SetValue("calibrationBy", value);
            else
            {
                this._calibrationConductedBy = value;
                this.RaisePropertyChanged("calibrationConductedBy");
            }
      }
    }
	/// <summary>
	/// Marked DoNotNotify for the PropertyChanged weaver; notifications for this value come from
	/// the setter above.
	/// </summary>
	[PropertyChanged.DoNotNotify]
	private UserObject _calibrationConductedBy;
    
    /**
     * Type of transmitter, enumerated 
     * */
	[MapTo("calibrationType")]
	[Realms.Preserve]
    public int calibrationType  {
		
        // Stores the calibration mode as its int value; the Set overloads fill it by casting
        // Constants.currentCalibrationMode.
        get {
        if (IsManaged)
            return (int)this.GetValue("calibrationType");
        else
            return _calibrationType;
      }
      set {
            if (this.IsManaged)
                
                this.SetValue("calibrationType", value);
            else
            {
                this._calibrationType = value;
                this.RaisePropertyChanged("calibrationType");
            }
      }
    }
	[PropertyChanged.DoNotNotify]
	private int _calibrationType;
    
    /**
     * Information about the test gear used
     * */
	[MapTo("testGearData")]
	[Realms.Preserve]
    public TestGearDataObject testGearData  {
		
        // Set(EquipmentView) fills this from the CalibrationSubObject built from the selected test
        // gear.
        get {
        if (IsManaged)
            return (TestGearDataObject)this.GetValue("testGearData");
        else
            return _testGearData;
      }
      set {
            if (this.IsManaged)
                
                this.SetValue("testGearData", value);
            else
            {
                this._testGearData = value;
                this.RaisePropertyChanged("testGearData");
            }
      }
    }
	[PropertyChanged.DoNotNotify]
	private TestGearDataObject _testGearData;
    
    /**
     * Information collected during inspection visually
     * */
	[MapTo("inspectionData")]
	[Realms.Preserve]
    public CalibrationInspectionDataObject inspectionData  {
		
        // Comes from the same CalibrationSubObject as testGearData, so both are replaced together.
        get {
        if (IsManaged)
            return (CalibrationInspectionDataObject)this.GetValue("inspectionData");
        else
            return _inspectionData;
      }
      set {
            if (this.IsManaged)
                
                this.SetValue("inspectionData", value);
            else
            {
                this._inspectionData = value;
                this.RaisePropertyChanged("inspectionData");
            }
      }
    }
	[PropertyChanged.DoNotNotify]
	private CalibrationInspectionDataObject _inspectionData;
    
    /**
     * Date of calibration
     * */
	[MapTo("date")]
	[Realms.Preserve]
    public DateTimeOffset date  {
		
        // Every Set overload overwrites this by passing the view's date text through
        // Util.ParseDate.
        get {
        if (IsManaged)
            return (DateTimeOffset)this.GetValue("date");
        else
            return _date;
      }
      set {
            if (this.IsManaged)
                
                this.SetValue("date", value);
            else
            {
                this._date = value;
                this.RaisePropertyChanged("date");
            }
      }
    }
	[PropertyChanged.DoNotNotify]
	private DateTimeOffset _date;
    
    /**
     * Due date for the next calibration timepoint.
     * */
	[MapTo("nextCalibrationDue")]
	[Realms.Preserve]
    public int nextCalibrationDue  {
		
        // Whole number parsed from the view's next-calibration text; Set(EquipmentView) stores 0
        // when the text does not parse.
        get {
        if (IsManaged)
            return (int)this.GetValue("nextCalibrationDue");
        else
            return _nextCalibrationDue;
      }
      set {
            if (this.IsManaged)
                
                this.SetValue("nextCalibrationDue", value);
            else
            {
                this._nextCalibrationDue = value;
                this.RaisePropertyChanged("nextCalibrationDue");
            }
      }
    }
	[PropertyChanged.DoNotNotify]
	private int _nextCalibrationDue;
    
    /**
     * A description of the plan for the calibration-- how many points, what sort of 
     * comparison, etc...
     * */
	[MapTo("calibrationPoints")]
	[Realms.Preserve]
    public int calibratoinPoints  {
		
        // Read and written in Realm as calibrationPoints, while the notification below uses the C#
        // name calibratoinPoints.
        get {
        if (IsManaged)
            return (int)this.GetValue("calibrationPoints");
        else
            return _calibratoinPoints;
      }
      set {
            if (this.IsManaged)
                
                this.SetValue("calibrationPoints", value);
            else
            {
                this._calibratoinPoints = value;
                this.RaisePropertyChanged("calibratoinPoints");
            }
      }
    }
	/// <summary>
	/// Unmanaged objects start with 5 points, and Set(EquipmentView) falls back to the same 5.
	/// </summary>
	[PropertyChanged.DoNotNotify]
	private int _calibratoinPoints = 5;
    
    /**
     * If there is a single input range, this is the input units
     * */
	[MapTo("inputUnit")]
	[Realms.Preserve]
    public string inputUnit  {
		
        // Units and range bounds are kept as the raw view text, not as numbers; InputSignal and
        // OutputSignal join them into one label.
        get {
        if (IsManaged)
            return (string)this.GetValue("inputUnit");
        else
            return _inputUnit;
      }
      set {
            if (this.IsManaged)
                
                this.SetValue("inputUnit", value);
            else
            {
                this._inputUnit = value;
                this.RaisePropertyChanged("inputUnit");
            }
      }
    }
	[PropertyChanged.DoNotNotify]
	private string _inputUnit;
    
    /**
     * If there is a single output range, this is the output units
     * */
	[MapTo("outputUnit")]
	[Realms.Preserve]
    public string outputUnit  {
		
        get {
        if (IsManaged)
            return (string)this.GetValue("outputUnit");
        else
            return _outputUnit;
      }
      set {
            if (this.IsManaged)
                
                this.SetValue("outputUnit", value);
            else
            {
                this._outputUnit = value;
                this.RaisePropertyChanged("outputUnit");
            }
      }
    }
	[PropertyChanged.DoNotNotify]
	private string _outputUnit;
    
    /**
     * General comments about the calibration
     * */
	[MapTo("notes")]
	[Realms.Preserve]
    public string notes  {
		
        get {
        if (IsManaged)
            return (string)this.GetValue("notes");
        else
            return _notes;
      }
      set {
            if (this.IsManaged)
                
                this.SetValue("notes", value);
            else
            {
                this._notes = value;
                this.RaisePropertyChanged("notes");
            }
      }
    }
	[PropertyChanged.DoNotNotify]
	private string _notes;
    
    /**
     * Test/calibration Results
     * */
	[MapTo("maxError")]
	[Realms.Preserve]
    public float maxError  {
		
        // Parsed from the view's maximum permissible error text; left unchanged when the view has
        // no such field.
        get {
        if (IsManaged)
            return (float)this.GetValue("maxError");
        else
            return _maxError;
      }
      set {
            if (this.IsManaged)
                
                this.SetValue("maxError", value);
            else
            {
                this._maxError = value;
                this.RaisePropertyChanged("maxError");
            }
      }
    }
	[PropertyChanged.DoNotNotify]
	private float _maxError;
    
    /**
     * If instrument has been adjusted
     * */
	[MapTo("instrumentAdjusted")]
	[Realms.Preserve]
    public bool instrumentAdjusted  {
		
        // Copied from the isOn state of the view's adjustment toggle.
        get {
        if (IsManaged)
            return (bool)this.GetValue("instrumentAdjusted");
        else
            return _instrumentAdjusted;
      }
      set {
            if (this.IsManaged)
                
                this.SetValue("instrumentAdjusted", value);
            else
            {
                this._instrumentAdjusted = value;
                this.RaisePropertyChanged("instrumentAdjusted");
            }
      }
    }
	[PropertyChanged.DoNotNotify]
	private bool _instrumentAdjusted;

    /**
     * If this is a transmitter, the fail output can be stored here
     * */
	[MapTo("failOutput")]
	[Realms.Preserve]
    public string failOutput  {
		
        // Only the transmitter paths set this, from the fail-output dropdown.
        get {
        if (IsManaged)
            return (string)this.GetValue("failOutput");
        else
            return _failOutput;
      }
      set {
            if (this.IsManaged)
                
                this.SetValue("failOutput", value);
            else
            {
                this._failOutput = value;
                this.RaisePropertyChanged("failOutput");
            }
      }
    }
	[PropertyChanged.DoNotNotify]
	private string _failOutput;
    
    /**
     * If there is a single input range, this is the low value
     * */
	[MapTo("inputMin")]
	[Realms.Preserve]
    public string inputMin  {
		
        get {
        if (IsManaged)
            return (string)this.GetValue("inputMin");
        else
            return _inputMin;
      }
      set {
            if (this.IsManaged)
                
                this.SetValue("inputMin", value);
            else
            {
                this._inputMin = value;
                this.RaisePropertyChanged("inputMin");
            }
      }
    }
	[PropertyChanged.DoNotNotify]
	private string _inputMin;
    
    /**
     * If there is a single input range, this is the high value
     * */
	[MapTo("inputMax")]
	[Realms.Preserve]
    public string inputMax  {
		
        get {
        if (IsManaged)
            return (string)this.GetValue("inputMax");
        else
            return _inputMax;
      }
      set {
            if (this.IsManaged)
                
                this.SetValue("inputMax", value);
            else
            {
                this._inputMax = value;
                this.RaisePropertyChanged("inputMax");
            }
      }
    }
	[PropertyChanged.DoNotNotify]
	private string _inputMax;
    
    /**
     * If there is a single output range, this is the low value
     * */
	[MapTo("outputMin")]
	[Realms.Preserve]
    public string outputMin  {
		
        get {
        if (IsManaged)
            return (string)this.GetValue("outputMin");
        else
            return _outputMin;
      }
      set {
            if (this.IsManaged)
                
                this.SetValue("outputMin", value);
            else
            {
                this._outputMin = value;
                this.RaisePropertyChanged("outputMin");
            }
      }
    }
	[PropertyChanged.DoNotNotify]
	private string _outputMin;
    
    /**
     * If there is a single output range, this is the high value
     * */
	[MapTo("outputMax")]
	[Realms.Preserve]
    public string outputMax  {
		
        get {
        if (IsManaged)
            return (string)this.GetValue("outputMax");
        else
            return _outputMax;
      }
      set {
            if (this.IsManaged)
                
                this.SetValue("outputMax", value);
            else
            {
                this._outputMax = value;
                this.RaisePropertyChanged("outputMax");
            }
      }
    }
	[PropertyChanged.DoNotNotify]
	private string _outputMax;

	/**
     * MongoDB ID of the Calibration document this references. */
    [Realms.Preserve]
	[MapTo("linkedID")]
	public ObjectId linkedID{ get; set; }
    
     /**
     * Included PDFs, Pictures, &c.
     * */
   	[MapTo("attachedFileObjects")]
    [Realms.Preserve]
    public IList<AttachedFileObject> attachedFileObjects { get; }


	/// <summary>
	/// Builds a range label: inputMin 4, inputMax 20 and inputUnit mA give "4-20 mA". A null part
	/// concatenates as empty, so an object with none set yields "- ".
	/// </summary>
	public string InputSignal()
	{
		return inputMin+"-"+inputMax+" " + inputUnit;
	}

	/// <summary>
	/// Same format for the output side; for example, 0, 100 and % give "0-100 %".
	/// </summary>
	public string OutputSignal()
	{
		return outputMin+"-"+outputMax+" " + outputUnit;
	}

	/**
     * The default constructor
     * */
	[Realms.Preserve]
    public BaseCalibrationDataObject(){}

    /// <summary>
    /// Copies transmitter screen values into this object: date, current calibration mode,
    /// adjustment toggle, fail-output dropdown, and both ranges with their units.
    /// </summary>
    public void Set( TransmitterView ui )
    {	
		date = Util.ParseDate( ui.date.text );
		// The mode comes from shared static state, so it reflects whichever mode is current when
		// Set runs, not anything on the view.
		calibrationType = (int)Constants.currentCalibrationMode;
		// component specific data 
		
		instrumentAdjusted =  ui.instrumentAdjusted.isOn;
		
		failOutput = Util.GetDropdownValue( ui.failoutputValue );
		
		inputMin = ui.inputRangeMin.text;
		inputMax = ui.inputRangeMax.text;
		inputUnit = ui.inputValue.UnitValue;
		outputMin = ui.outputRangeMin.text;
		outputMax = ui.outputRangeMax.text;
		outputUnit = ui.outputValue.UnitValue;

		// Logs the parsed date through Unity's error log channel for tracing.
		UnityEngine.Debug.LogError("**** Date set to "  + date);	
    
    }
    
    /// <summary>
    /// Control valve variant: same fields as the transmitter overload except fail output, with
    /// units taken from the valve's inputUnitValue and outputUnitValue controls.
    /// </summary>
    public void Set( ControlValveView ui )
    {	
		instrumentAdjusted =  ui.instrumentAdjusted.isOn;
		
		date = Util.ParseDate( ui.date.text );
		calibrationType = (int)Constants.currentCalibrationMode;
		// component specific data 
		
		instrumentAdjusted =  ui.instrumentAdjusted.isOn;
		
		inputMin = ui.inputRangeMin.text;
		inputMax = ui.inputRangeMax.text;
		inputUnit = ui.inputUnitValue.UnitValue;
		outputMin = ui.outputRangeMin.text;
		outputMax = ui.outputRangeMax.text;
		outputUnit = ui.outputUnitValue.UnitValue;

		// Logs both the parsed date and its source text, so the two can be compared when parsing
		// gives an unexpected result.
		UnityEngine.Debug.LogError("**** Date set to "  + date + " from " + ui.date.text);	
    }
    

   /// <summary>
   /// Digital switch variant: sets range bounds but not units or fail output, so those keep
   /// whatever values they had before.
   /// </summary>
   public void Set( DigitalSwitchView ui )
    {	
		date = Util.ParseDate( ui.date.text );
		
		calibrationType = (int)Constants.currentCalibrationMode;
		// component specific data 
		
		instrumentAdjusted =  ui.instrumentAdjusted.isOn;
		
		inputMin = ui.inputRangeMin.text;
		inputMax = ui.inputRangeMax.text;

		outputMin = ui.outputRangeMin.text;
		outputMax = ui.outputRangeMax.text;

		UnityEngine.Debug.LogError("**** Date set to "  + date );	
    }
    

    /// <summary>
    /// Fills the fields common to all equipment screens, then checks the runtime type of ui to copy
    /// the extra fields of a transmitter, digital switch or control valve screen. A call whose
    /// argument is statically typed as one of those views picks the more specific overload instead,
    /// because C# overload resolution uses the static type.
    /// </summary>
    public void Set( EquipmentView ui )
    {	
		// Util.Get turns the conductor control into the UserObject stored as the technician.
		calibrationConductedBy = Util.Get( ui.calibrationConductor );
		date = Util.ParseDate( ui.date.text );

		// The test gear and inspection references both come from the sub-object built from the
		// selected test gear's data object.
		CalibrationSubObject subObject = new CalibrationSubObject( ui.testGear.DataObject );
		testGearData = subObject.testGearData;
		inspectionData = subObject.inspectionData;
UnityEngine.Debug.Log("set here");
		// These are fallbacks: int.TryParse sets val to 0 on failure, so empty or non-numeric
		// next-calibration text stores 0, while valf stays 1 when the error text does not parse.
		int val = 0; float valf = 1f;
		int.TryParse( ui.nextCalibration.text, out val );
		nextCalibrationDue = val;
		
		// A Unity object converts to false when it is missing or destroyed, so a view without this
		// field leaves maxError untouched.
		if( ui.maxPermissableError )
		{
			// "0.5" stores 0.5 and unparseable text stores 1; float.TryParse follows the current
			// culture's decimal separator.
			valf = float.TryParse( ui.maxPermissableError.text, out float parsedError ) ? parsedError : valf;
			maxError = valf;
		}
		// This preset of 5 is kept when the text is empty or not a whole number.
		val = 5;
		// For example, "8" gives 8 points.
		val = int.TryParse( ui.calibrationPoints.text, out int points ) ? points : val;
		calibratoinPoints = val;
		
		notes = ui.notes.text;
		
	// Logs only the date part, in the current culture's short date pattern.
	UnityEngine.Debug.LogError("Date is " + date.Date.ToShortDateString() );

		TransmitterView tUI;
		DigitalSwitchView dUI;
		ControlValveView cUI;
		
		// The else-if chain runs at most one branch; a DigitalSwitchView only refreshes its
		// adjustment toggle here.
		if( (tUI = ui as TransmitterView) != null)
		{
			// On this path the fail output is read through Util.GetStringValue.
			failOutput = Util.GetStringValue( tUI.failoutputValue );
			instrumentAdjusted = tUI.instrumentAdjusted.isOn;
			
			outputUnit = tUI.outputValue.UnitValue;
			inputUnit = tUI.inputValue.UnitValue;
			

			// Range bounds are read through the EquipmentView reference; only the unit controls
			// differ by view type.
			inputMin = ui.inputRangeMin.text;
			inputMax = ui.inputRangeMax.text;

			outputMin = ui.outputRangeMin.text;
			outputMax = ui.outputRangeMax.text;
		}
		else if( (dUI = ui as DigitalSwitchView) != null)
		{
			instrumentAdjusted = dUI.instrumentAdjusted.isOn;
		}
		else if( (cUI = ui as ControlValveView) != null)
		{
			// Control valve units come from their own unit controls, inputUnitValue and
			// outputUnitValue.
			outputUnit = cUI.outputUnitValue.UnitValue;
			inputUnit = cUI.inputUnitValue.UnitValue;
			
			instrumentAdjusted = cUI.instrumentAdjusted.isOn;
		
			inputMin = ui.inputRangeMin.text;
			inputMax = ui.inputRangeMax.text;
			
			outputMin = ui.outputRangeMin.text;
			outputMax = ui.outputRangeMax.text;
		}
    }


}

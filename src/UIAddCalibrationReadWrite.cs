/*
 * Reads calibration settings typed into the control valve, digital switch and transmitter input
 * views. The view is chosen from Constants.currentCalibrationMode on each property read, so values
 * come from the current text rather than a cached copy. Awake publishes the component as
 * Constants.readWrite for other code to reach. GenerateCalibrationDataObject builds a RealmObject
 * subclass by passing the matching view to its constructor, and the range properties turn min and
 * max fields into spans.
 */
using Realms;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// reading inputs from when adding calibrations - there are multiple types of view  (but many shared styles) that you can 
/// </summary>
public class UIAddCalibrationReadWrite : MonoBehaviour
{
    [SerializeField] ControlValveView controlValveView;
    [SerializeField] public DigitalSwitchView digitalSwitchView;
    [SerializeField] TransmitterView transmitterView;
    [SerializeField] Button pdfButton;

    //Constants
    public DigitalSwitchFailState digitalSwitchFailState;

    public enum DigitalSwitchFailState
    {
        Open,
        Closed,
        HoldLast,
    }

    public DigitalSwitchNormalState digitalSwitchNormalState;

    public enum DigitalSwitchNormalState
    {
        NO,
        NC,
    }


    void Awake()
    {
        // Registration happens in Awake, so code that reads Constants.readWrite before this object
        // wakes gets whatever was stored earlier; a second instance overwrites the first.
        Constants.readWrite = this;
    }

    /// <summary>
    /// Parses the error allowance from the current mode's view using the current culture's number
    /// format; a missing view or text field also logs an error.
    /// </summary>
    public float maxPermissableError
    {
        get
        {
            CalibrationModesTypes mode = Constants.currentCalibrationMode;
            // Defaults to 1 when the mode matches none of the branches or the text is blank or
            // invalid.
            float result = 1;

            if (mode == CalibrationModesTypes.controlValve)
            {
                if (controlValveView != null && controlValveView.maxPermissableError != null)
                    result = float.TryParse(controlValveView.maxPermissableError.text, out float parsed) ? parsed : result;
                else
                    Debug.LogError("controlValveView view was null");
            }
            else if (mode == CalibrationModesTypes.digitalSwitch)
            {
                if (digitalSwitchView != null && digitalSwitchView.maxPermissableError != null)
                    result = float.TryParse(digitalSwitchView.maxPermissableError.text, out float parsed) ? parsed : result;
                else
                    Debug.LogError("digitalswitch view was null");
            }
            else if (mode == CalibrationModesTypes.transmitter)
            {
                if (transmitterView != null && transmitterView.maxPermissableError != null)
                    result = float.TryParse(transmitterView.maxPermissableError.text, out float parsed) ? parsed : result;
                else
                    Debug.LogError("transmitter view was null");
            }

            return result;
        }
    }

    internal void SetDefaults(CalibrationModesTypes m)
    {

    }

    /// <summary>
    /// Generate different calibration data objects 
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns>Calibration data object to push into realm</returns>
    /// <exception cref="InvalidOperationException"></exception>
    public T GenerateCalibrationDataObject<T>() where T : RealmObject
    {
        // T needs a public constructor taking the view object, or Activator throws
        // MissingMethodException; GetViewForType throws for any T other than the three data object
        // types.
        return (T)Activator.CreateInstance(typeof(T), GetViewForType<T>());
    }
    public T GenerateCalibrationDataObject<T>(MongoDB.Bson.ObjectId id) where T : RealmObject
    {
        var instance = (T)Activator.CreateInstance(typeof(T), GetViewForType<T>());
        Debug.Log("Generating data object" + typeof(T) + id.ToString());

        // Check if the ID property is accessible and set it
        var idProperty = typeof(T).GetProperty("ID");

        // The ID is set by reflection after construction, so it replaces any ID the constructor
        // assigned; if T has no writable public property named ID, the id is ignored.
        if (idProperty != null && idProperty.CanWrite)
        {
            idProperty.SetValue(instance, id);
        }


        return instance;
    }

    /// <summary>
    /// Matches by exact type, so a subclass of a supported data object type is rejected with the
    /// exception.
    /// </summary>
    private object GetViewForType<T>()
    {
        if (typeof(T) == typeof(ControlValveCalibrationDataObject)) return controlValveView;
        if (typeof(T) == typeof(DigitalSwitchCalibrationDataObject)) return digitalSwitchView;
        if (typeof(T) == typeof(TransmitterCalibrationDataObject)) return transmitterView;

        throw new InvalidOperationException("Unsupported type");
    }

    /// <summary>
    /// Any mode other than control valve and digital switch reads the transmitter view. For
    /// example, the text "7" gives 7, while "seven" leaves 5, or 4 for a digital switch.
    /// </summary>
    public int CalibrationPoints
    {
        get
        {
            // The defaults of 5 and 4 are kept when the text isn't an integer.
            int result = 5;
            if (Constants.currentCalibrationMode == CalibrationModesTypes.controlValve)
            {
                result = int.TryParse(controlValveView.calibrationPoints.text, out int parsed) ? parsed : result;
            }
            else if (Constants.currentCalibrationMode == CalibrationModesTypes.digitalSwitch)
            {
                result = 4;
                Debug.LogError("is > " + digitalSwitchView.calibrationPoints.text);
                result = int.TryParse(digitalSwitchView.calibrationPoints.text, out int parsed) ? parsed : result;
            }
            else
            {
                result = int.TryParse(transmitterView.calibrationPoints.text, out int parsed) ? parsed : result;
            }
            return result;
        }
        // Writes into the same view the getter reads, so a later get returns the value unchanged.
        set
        {
            if (Constants.currentCalibrationMode == CalibrationModesTypes.controlValve)
            {
                controlValveView.calibrationPoints.text = value.ToString();
            }
            else if (Constants.currentCalibrationMode == CalibrationModesTypes.digitalSwitch)
            {
                Debug.LogError("setting " + value.ToString());
                digitalSwitchView.calibrationPoints.text = value.ToString();
            }
            else
            {
                transmitterView.calibrationPoints.text = value.ToString();
            }
        }
    }

    /// <summary>
    /// Min and max parse independently into x and y. A field that fails to parse becomes 0, since
    /// TryParse writes 0 on failure, and the digital switch mode returns (0, 0).
    /// </summary>
    internal Vector2 inputSignal
    {
        get
        {
            var mode = Constants.currentCalibrationMode;
            var inputSignal = Vector2.zero;
            if (mode == CalibrationModesTypes.controlValve)
            {
                float.TryParse(controlValveView.inputRangeMin.text, out inputSignal.x);
                float.TryParse(controlValveView.inputRangeMax.text, out inputSignal.y);
            }
            else if (mode == CalibrationModesTypes.transmitter)
            {
                float.TryParse(transmitterView.inputRangeMin.text, out inputSignal.x);
                float.TryParse(transmitterView.inputRangeMax.text, out inputSignal.y);
            }
            return inputSignal;
        }
    }
    /// <summary>
    /// GETS THE INPUT SIGNAL SPAN OUT OF THE INPUT VIEW
    /// </summary>
    internal float InputRange
    {
        get
        {
            var inputSignal = this.inputSignal;
            // Span is max minus min, so fields of 4 and 20 give 16; swapped fields give a negative
            // span.
            return inputSignal.y - inputSignal.x;
        }
    }

    internal Vector2 outputSignal
    {
        get
        {
            var mode = Constants.currentCalibrationMode;
            var outputSignal = Vector2.zero;
            if (mode == CalibrationModesTypes.controlValve)
            {
                float.TryParse(controlValveView.outputRangeMin.text, out outputSignal.x);
                float.TryParse(controlValveView.outputRangeMax.text, out outputSignal.y);
            }
            else if (mode == CalibrationModesTypes.transmitter)
            {
                float.TryParse(transmitterView.outputRangeMin.text, out outputSignal.x);
                float.TryParse(transmitterView.outputRangeMax.text, out outputSignal.y);
            }
            return outputSignal;
        }
    }
    /// <summary>
    /// Each access re-reads and re-parses both fields of the current view.
    /// </summary>
    public float outputSignalRange => outputSignal.y - outputSignal.x;
    public float inputSignalRange => inputSignal.y - inputSignal.x;
    public bool UpDown
    {
        get
        {
            // Outside control valve mode, this reads as false without touching the valve view.
            if(Constants.currentCalibrationMode !=  CalibrationModesTypes.controlValve)
            {
                return false;
            }
            return controlValveView.onUpDownToggle.isOn;
        }
    }

    public bool ReverseActing
    {
        get
        {
            // Same rule as UpDown: false unless the mode is control valve.
            if(Constants.currentCalibrationMode != CalibrationModesTypes.controlValve)
            {
                return false;
            }
            return controlValveView.reverseActing.isOn;
        }
    }



}

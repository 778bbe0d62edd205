/*
 * Drives one row of a transmitter calibration table. An input percentage maps to an input value
 * (inputBar) and to an ideal output (idealMa), and the found and left readings are turned into
 * engineering units, an error and Pass/Fail. In sight-gauge mode the units and HMI columns are
 * hidden. In that mode the ideal value and the error check use the input signal instead of the
 * output signal. The row subscribes to controlUIUpdate in Start and unsubscribes in OnDestroy, so
 * it still reacts while disabled.
 */
using BelraVan.Core;
using UnityEngine;
using static Constants;

public class GraphRowTransmitter : GraphRow
{
    
    
    public GraphPiece inputPercentage;
    public GraphPiece inputBar;
    public GraphPiece idealMa;
    public GraphPiece foundMa, foundUnits,foundHMI;
    public GraphPiece leftMA, leftUnits,leftHMI;
    public GraphPieceLabel foundError, foundPass, leftError, leftPass;
    private bool listenersSetup;

   

    string N2 = "N2";
    /// <summary>
    /// Supplies unit text for the reading placeholders; Start overwrites it with the first
    /// TransmitterView found in the scene, and null falls back to "Unit".
    /// </summary>
    [SerializeField] private TransmitterView view;
    void Start()
    {
        
        Constants.controlUIUpdate += UIUpdate;
        
        // Runs before the lookup below, so this first pass uses whatever view was serialized, or
        // the "Unit" placeholder.
        UIUpdate();
       
         view =  FindObjectOfType<TransmitterView>();

    }

    private void OnDestroy()
    {
         Constants.controlUIUpdate -= UIUpdate; 
    }

    private void UIUpdate()
    {
        
        // Sight-gauge mode hides HMI and units; otherwise HMI visibility is then set again from
        // LoopCheck below.
        foundHMI.gameObject.SetActive(!Constants.uiStateByKey[UIUpdateOptions.SightGauge]);
        leftHMI.gameObject.SetActive( !Constants.uiStateByKey[UIUpdateOptions.SightGauge]);
        
        
        foundUnits.gameObject.SetActive( !Constants.uiStateByKey[UIUpdateOptions.SightGauge]);
        leftUnits.gameObject.SetActive(!Constants.uiStateByKey[UIUpdateOptions.SightGauge]);
        
        
        if (!Constants.uiStateByKey[UIUpdateOptions.SightGauge])
        {
           
            foundHMI.gameObject.SetActive(Constants.uiStateByKey[UIUpdateOptions.LoopCheck]);
            leftHMI.gameObject.SetActive(Constants.uiStateByKey[UIUpdateOptions.LoopCheck]);
        }
        else
        {
         
       
            // Inside this branch SightGauge is true, so idealMa is computed from the input signal.
            var percentage = Util.ParseFloat(inputPercentage.value);
            
            idealMa.value.text =  Constants.uiStateByKey[UIUpdateOptions.SightGauge] ? XCalibration.CalibrationValue(percentage, readWrite.inputSignal)
                .ToString(N2) : XCalibration.CalibrationValue(percentage, readWrite.outputSignal)
                .ToString(N2);



            
        }
        
        // Placeholder shows the output unit normally and the input unit in sight-gauge mode.
        foundMa.value.placeholder.GetComponentInChildren<TMPro.TMP_Text>().text =  leftMA.value.placeholder.GetComponentInChildren<TMPro.TMP_Text>().text = view == null ? "Unit" : !Constants.uiStateByKey[UIUpdateOptions.SightGauge] ? view.outputValue.UnitValue : view.inputValue.UnitValue;
        QueryMaxError();
    }

  
    internal void Set(GraphRowTransmitterDataObject item)
    {
        inputPercentage.Set(item.inputPercentage);
        inputBar.Set(item.inputBar);
        idealMa.Set(item.idealMa);
        foundMa.Set(item.foundMa);
        foundUnits.Set(item.foundUnits);
        foundHMI.Set(item.foundHMI);
        leftMA.Set(item.leftMA);
        leftUnits.Set( item.leftUnits);
        leftHMI.Set(item.leftHMI);
        foundError.Set(item.foundError);
        foundPass.Set(item.foundPass);
        leftError.Set(item.leftError);
        leftPass.Set(item.leftPass);
        
        Debug.Log("Calling set > listeners setup?"+listenersSetup.ToString());
        if (!listenersSetup)
        {
            SetupListeners();
        }
    }

    public void Set(float inputPercentage)
    {
        
        if (!listenersSetup)
        {
            SetupListeners();
        }
        
        // Listeners are wired first, so this assignment fires the percentage handler; the next two
        // lines then write the same derived values.
        this.inputPercentage.value.text = inputPercentage.ToString(N2);
        inputBar.value.text = XCalibration.CalibrationValue(inputPercentage, readWrite.inputSignal).ToString(N2);
        idealMa.value.text = Constants.uiStateByKey[UIUpdateOptions.SightGauge] ? XCalibration.CalibrationValue(inputPercentage, readWrite.inputSignal).ToString(N2) : XCalibration.CalibrationValue(inputPercentage, readWrite.outputSignal).ToString(N2);
        
   
    }

    private void SetupListeners()
    {
        listenersSetup = true;
        
        // Hooked to onEndEdit rather than onValueChanged, so inputBar writes made by the
        // percentage handler are not converted back into a percentage.
        inputBar.value.onEndEdit.AddListener(e => OnUpdateInputValue());

        inputPercentage.value.onValueChanged.AddListener(e =>
        {
            // Empty or non-numeric text counts as 0 percent.
            var inputPercentageV = TryParseOrDefault(e);
            inputBar.value.text = XCalibration.CalibrationValue(inputPercentageV, readWrite.inputSignal)
                .ToString("N2");
            idealMa.value.text =  Constants.uiStateByKey[UIUpdateOptions.SightGauge] ? XCalibration.CalibrationValue(inputPercentageV, readWrite.inputSignal)
                .ToString(N2) : XCalibration.CalibrationValue(inputPercentageV, readWrite.outputSignal)
                .ToString(N2);
        });


        foundMa.value.onValueChanged.AddListener(e =>
        {
            var foundMaV = TryParseOrDefault(e);
            // Converts the reading into units from the input signal, the low end of the output
            // signal (x) and the output signal range.
            foundUnits.value.text = XCalibration.FoundUnits(readWrite.inputSignal, foundMaV,
                readWrite.outputSignal.x, readWrite.outputSignalRange).ToString("N2");
            
            foundError.value.text =  XCalibration.CalculateError(foundMa.parsed, idealMa.parsed, readWrite.outputSignalRange, false).ToString("N2");
            // With autofill on, the found reading is copied to the left cell, which fires the left
            // handlers below.
            leftMA.value.text = Constants.AutofillOutputAsLeft ? e : leftMA.value.text;
        });
        
        // Added after the handler above, so it runs after those writes; in sight-gauge mode it
        // replaces foundError with the inputBar-based value.
        foundMa.value.onValueChanged.AddListener(e => { QueryMaxError(); });

        leftMA.value.onValueChanged.AddListener(e =>
        {
            var leftMaV = TryParseOrDefault(e);
            leftUnits.value.text = XCalibration.FoundUnits(readWrite.inputSignal, leftMaV,
                readWrite.outputSignal.x, readWrite.outputSignalRange).ToString("N2");
             leftError.value.text = XCalibration.CalculateError(leftMA.parsed, idealMa.parsed, readWrite.outputSignalRange, false).ToString("N2");
        });
        leftMA.value.onValueChanged.AddListener(e => QueryMaxError());
        
    }

    private float TryParseOrDefault(string value, float defaultValue = 0)
    {
        // Parses with the current culture; failure returns defaultValue instead of throwing.
        return float.TryParse(value, out var p) ? p : defaultValue;
    }

    public void SetBlank()
    {
        if (!listenersSetup)
        {
            SetupListeners();
        }
        
        // inputPercentage is cleared first and its handler writes CalibrationValue(0) into
        // inputBar and idealMa; the outer assignment then blanks inputBar, leaving idealMa at its
        // 0 percent value.
        inputBar.value.text = inputPercentage.value.text = "";
    }
    /// <summary>
    /// Sight-gauge mode compares each reading with inputBar over the input signal range; otherwise
    /// with idealMa over the output range. Pass requires an absolute error of at most
    /// maxPermissableError, e.g. error 0.4 with limit 0.25 gives Fail.
    /// </summary>
    public override void QueryMaxError()
    {

        if (foundMa.value.text.Length > 0)
        {
            if (Constants.uiStateByKey[UIUpdateOptions.SightGauge])
            {
                foundError.value.text = XCalibration
                    .CalculateError(foundMa.parsed, inputBar.parsed, readWrite.inputSignalRange,
                        false).ToString(N2);
                foundPass.value.text = Mathf.Abs(foundError.parsed) - readWrite.maxPermissableError <= 0
                    ? "Pass"
                    : "Fail";
            }
            else
            {
                foundError.value.text = XCalibration
                    .CalculateError(foundMa.parsed, idealMa.parsed, readWrite.outputSignalRange,
                        false).ToString(N2);
                foundPass.value.text = Mathf.Abs(foundError.parsed) - readWrite.maxPermissableError <= 0
                    ? "Pass"
                    : "Fail";
            }
        }


        if (leftMA.value.text.Length > 0)
        {
            
            if (Constants.uiStateByKey[UIUpdateOptions.SightGauge])
            {
                leftError.value.text = XCalibration
                    .CalculateError(leftMA.parsed, inputBar.parsed, readWrite.inputSignalRange,
                        false).ToString(N2);
                leftPass.value.text = Mathf.Abs(leftError.parsed) - readWrite.maxPermissableError <= 0
                    ? "Pass"
                    : "Fail";
            }
            else
            {
                leftError.value.text = XCalibration
                    .CalculateError(leftMA.parsed, idealMa.parsed, readWrite.outputSignalRange,
                        false).ToString(N2);
                leftPass.value.text = Mathf.Abs(leftError.parsed) - readWrite.maxPermissableError <= 0
                    ? "Pass"
                    : "Fail";
            }
        }
    }

    private void OnUpdateInputValue()
    {
        // Skips conversion when inputSignal is the zero vector; a failed parse leaves v at 0.
        if (Mathf.Abs(readWrite.inputSignal.magnitude) > 0)
        {
            float.TryParse(inputBar.value.text, out var v);
            // Writing the percentage fires its handler, which recomputes inputBar from the new
            // percentage.
            inputPercentage.value.text = XCalibration.CalibrationPercentage(v, readWrite.inputSignal)
                .ToString("N2");
            idealMa.value.text =  XCalibration.CalibrationValue(inputPercentage.parsed, Constants.uiStateByKey[UIUpdateOptions.SightGauge] ? readWrite.inputSignal : readWrite.outputSignal)
                .ToString(N2);
        }
    }
}

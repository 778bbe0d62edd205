/*
 * Drives one row of a control-valve calibration table, where each row holds an input percentage,
 * its calibrated input value, an ideal percentage and the found and left readings with their
 * errors and Pass/Fail labels. Set(data), Set(float) and SetBlank each wire the input-field
 * listeners once before use. After that, typing into a field updates the cells that depend on it.
 * While the row is enabled, the Constants.controlUIUpdate event shows or hides the SCADA and loop
 * columns.
 */
using BelraVan.Core;
using UnityEngine;
using UnityEngine.Events;

public class GraphRowControlValve : GraphRow
{
    public GraphPiece inputPercentage;
    public GraphPiece inputValue;
    public GraphPiece idealPercentage;
    public GraphPiece foundPercentage, foundLoop, foundScada;
    public GraphPiece leftPercentage, leftLoop, leftScada;
    public GraphPieceLabel foundError, foundPass, leftError, leftPass;
    
    /// <summary>
    /// Standard numeric format with two decimals, e.g. 12.345f becomes "12.35" and 1234.5f becomes
    /// "1,234.50" under a culture that groups with commas.
    /// </summary>
    string N2 = "N2";




    /// <summary>
    /// Guards SetupListeners so handlers are attached only once; each AddListener call would
    /// otherwise stack another copy of every handler.
    /// </summary>
    private bool listenersSetup;

    internal void Set(GraphRowControlValveDataObject item)
    {
        inputPercentage.Set(item.inputPercentage);
        inputValue.Set(item.inputValue);
        idealPercentage.Set(item.idealPercentage);
        foundPercentage.Set(item.foundPercentage);
        leftPercentage.Set(item.leftPercentage);
        foundError.Set(item.foundError);
        foundPass.Set(item.foundPass);
        foundLoop.Set(item.foundLoopMA);
        foundScada.Set(item.foundSCADA);
        leftError.Set(item.leftError);
        leftPass.Set(item.leftPass);
        leftLoop.Set(item.leftLoopMA);
        leftScada.Set(item.leftSCADA);
        
        if (!listenersSetup)
        {
            SetupListeners();
        }
        
    }

    private void OnEnable()
    {
        // Applies the current column visibility at once, then follows later changes; OnDisable
        // unsubscribes so hidden rows stop reacting.
        UIRefresh();
        Constants.controlUIUpdate += UIRefresh;
    }

    private void OnDisable()
    {
        Constants.controlUIUpdate -= UIRefresh;
    }

    /// <summary>
    /// True only when inputValue's parsed number is above zero, so a zero or negative value counts
    /// as not yet filled.
    /// </summary>
    public bool AlreadyUpdated => inputValue.parsed > 0;

 

    public void Set(float percentage)
    {
        if (!listenersSetup)
        {
            SetupListeners();
        }
        
        // Listeners are wired first, so this assignment fires OnInputPercentageChanged; the next
        // two lines then write the same derived values directly.
        inputPercentage.value.text = percentage.ToString(N2);
        inputValue.value.text = XCalibration.CalibrationValue(percentage, Constants.readWrite.inputSignal)
            .ToString(N2);
        idealPercentage.value.text = percentage.ToString(N2);
    }
    
    private void UIRefresh()
    {
    
      
            // During the first 5 seconds of play time the refresh returns early, leaving the
            // columns as they are until a later controlUIUpdate event.
            if (Time.time < 5)
            {
                Debug.LogWarning("UI REFRESH Skipped - scene still warming");
                return;
            }
            foundScada.gameObject.SetActive(Constants.uiStateByKey[Constants.UIUpdateOptions.SCADA]);
            leftScada.gameObject.SetActive(Constants.uiStateByKey[Constants.UIUpdateOptions.SCADA]);
            
            foundLoop.gameObject.SetActive(Constants.uiStateByKey[Constants.UIUpdateOptions.ControlValveLoop]);
            leftLoop.gameObject.SetActive(Constants.uiStateByKey[Constants.UIUpdateOptions.ControlValveLoop]);
        
      
       
    }
    
    
    
    private void SetupListeners()
    {
        listenersSetup = true;
        // Chain of handlers: input percentage feeds the value and ideal cells, found percentage
        // feeds its error and the autofill of the left cells, and left percentage feeds the left
        // error.
        inputPercentage.value.onValueChanged.AddListener(OnInputPercentageChanged);
        foundPercentage.value.onValueChanged.AddListener(OnFoundPercentageChanged);
        foundPercentage.value.onValueChanged.AddListener(UpdateOutputAsLeftOutput);
        foundPercentage.value.onValueChanged.AddListener(UpdateOutputAsLeftOutput);
        foundScada.value.onValueChanged.AddListener(UpdateScadaAsLeft);
        foundLoop.value.onValueChanged.AddListener(UpdateLoopAsLeft);
        
        leftPercentage.value.onValueChanged.AddListener(OnLeftPercentageChanged);
    }

    private void OnInputPercentageChanged(string s)
    {
        if (float.TryParse(s, out var v))
        {
            // Written without notify so these derived cells raise no onValueChanged of their own.
            inputValue.value.SetTextWithoutNotify(XCalibration.CalibrationValue(v, Constants.readWrite.inputSignal)
                .ToString(N2));

            idealPercentage.value.SetTextWithoutNotify(v.ToString(N2));
        }
        else
        {
            // Unparseable input, such as an empty field, clears both derived cells so no stale
            // numbers remain.
            inputValue.value.SetTextWithoutNotify(string.Empty);
            idealPercentage.value.SetTextWithoutNotify(string.Empty);
        }
    }

    private void OnFoundPercentageChanged(string s)
    {
        if (float.TryParse(s, out var v))
        {
            // Error of the found reading against the ideal percentage over the output signal
            // range; QueryMaxError then refreshes both Pass/Fail labels.
            foundError.value.text = XCalibration.CalculateError(foundPercentage.parsed, idealPercentage.parsed, Constants.readWrite.outputSignalRange, true).ToString(N2);
            QueryMaxError();
        }
        else
        {
            foundError.value.text = string.Empty;
        }
    }

    private void OnLeftPercentageChanged(string s)
    {
        if (float.TryParse(s, out var v))
        {
            leftError.value.text = XCalibration.CalculateError(leftPercentage.parsed, idealPercentage.parsed, Constants.readWrite.outputSignalRange, true).ToString(N2);
            QueryMaxError();
        }
        else
        {
            leftError.value.text = string.Empty;
        }
    }

    private void UpdateOutputAsLeftOutput(string e) {
        // Assigning .text here fires OnLeftPercentageChanged, so the copied value also gets its
        // left error and Pass/Fail recomputed.
        if (Constants.AutofillOutputAsLeft) { leftPercentage.value.text = e; }
    }
    
    private void UpdateScadaAsLeft(string e) {
        if (Constants.AutofillOutputAsLeft) { leftScada.value.text = e; }
    }
    
    private void UpdateLoopAsLeft(string e) {
        if (Constants.AutofillOutputAsLeft) { leftLoop.value.text = e; }
    }
    

    public void SetBlank()
    {
        if (!listenersSetup)
        {
            SetupListeners();
        }
        
        // The chained assignment writes inputPercentage last; that fires OnInputPercentageChanged,
        // which fails to parse "" and so also clears idealPercentage.
        inputPercentage.value.text = inputValue.value.text = "";
        Debug.LogError(Constants.readWrite.inputSignal);

    }


    /// <summary>
    /// Each side with non-empty text gets its error recomputed and is marked Pass when the absolute
    /// error is at most maxPermissableError, e.g. error -0.3 with limit 0.5 gives 0.3 - 0.5 = -0.2,
    /// so Pass, while 0.6 gives Fail; empty sides keep their old labels.
    /// </summary>
    public override void QueryMaxError()
    {
        if (foundPercentage.value.text.Length > 0)
        {
            foundError.value.text = XCalibration
                .CalculateError(foundPercentage.parsed, idealPercentage.parsed, Constants.readWrite.outputSignalRange, true)
                .ToString(N2);
            foundPass.value.text = Mathf.Abs(foundError.parsed) - Constants.readWrite.maxPermissableError <= 0
                ? "Pass"
                : "Fail";
        }

        if (leftPercentage.value.text.Length > 0)
        {
            leftError.value.text = XCalibration
                .CalculateError(leftPercentage.parsed, idealPercentage.parsed, Constants.readWrite.outputSignalRange, true)
                .ToString(N2);
            leftPass.value.text =
                Mathf.Abs(leftError.parsed) - Constants.readWrite.maxPermissableError <= 0 ? "Pass" : "Fail";
        }
    }
}

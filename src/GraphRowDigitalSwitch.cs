/*
 * Drives one row of a digital-switch test table. Rows alternate between the two simulated
 * conditions, chosen by the row's sibling index. The found and left checks each have a local
 * toggle and an HMI toggle. Every toggle change runs Evaluate, which turns the toggle states into
 * Pass/Fail labels through XCalibration.DigitalSwitchState. The LoopCheck UI state decides whether
 * the HMI toggles are shown and counted. That state is read when the listeners are wired and again
 * on each controlUIUpdate event while the row is enabled.
 */
using BelraVan.CalibrationServices;
using UnityEngine;

public class GraphRowDigitalSwitch : GraphRow
{
    public GraphPieceToggle foundLocal;
    public GraphPieceToggle foundHMI;
    public GraphPieceToggle leftLocal;
    public GraphPieceToggle leftHMI;
    public GraphPieceLabel simulated;
    public GraphPieceLabel foundPass;
    public GraphPieceLabel leftPass;
    
    
    private bool listenersSetup;
    /// <summary>
    /// Only the exact codes "PS" or "Pressure Switch" get the pressure labels; any other code gets
    /// the medium labels.
    /// </summary>
    private bool isPressureSwitch => InspecRealm.instance.GetSelectedInstrument().equipmentCode == "PS" ||  InspecRealm.instance.GetSelectedInstrument().equipmentCode == "Pressure Switch";


    public void Set(GraphRowDigitalSwitchDataObject digitalSwitchData)
    {
        foundLocal.Set(digitalSwitchData.foundLocal);
        foundHMI.Set(digitalSwitchData.foundHMI);
        leftLocal.Set(digitalSwitchData.leftLocal);
        leftHMI.Set(digitalSwitchData.leftHMI);
        simulated.Set(digitalSwitchData.simulatedValue);
        foundPass.Set(digitalSwitchData.foundPass);
        leftPass.Set(digitalSwitchData.leftPass);
    }

    /// <summary>
    /// True for sibling indices 0, 2, 4 and so on, so the first row of its parent counts as odd;
    /// index 1 gives false.
    /// </summary>
    public bool oddRow => transform.GetSiblingIndex() % 2 == 0;

    public void Set()
    {
        if (!listenersSetup)
        {
            SetupListeners();
        }
        
        UpdateOnSwitchType();
        Debug.Log(Constants.currentCalibrationMode);
        Debug.LogError("> ! "+InspecRealm.instance.GetSelectedInstrument().equipmentCode);
    }

    private void UpdateOnSwitchType()
    {
        if (isPressureSwitch)
        {
            // Even sibling index maps to the first condition, e.g. index 2 shows "Pressure
            // Applied" and index 3 shows "No Pressure".
            simulated.value.text = transform.GetSiblingIndex() % 2 == 0 ? "Pressure Applied" : "No Pressure";
            
            var foundLocalTMPChild = foundLocal.GetComponentInChildren<TMPro.TMP_Text>(true);
            var foundHMITMPChild = foundHMI.GetComponentInChildren<TMPro.TMP_Text>(true);
        
            var leftLocalTMPChild = leftLocal.GetComponentInChildren<TMPro.TMP_Text>(true);
            var leftHMITMPChild = leftHMI.GetComponentInChildren<TMPro.TMP_Text>(true);
        
            // Passing true to GetComponentInChildren includes inactive objects, so the captions
            // are found even when the HMI toggles are hidden.
            leftLocalTMPChild.text = leftHMITMPChild.text = foundHMITMPChild.text = foundLocalTMPChild.text = "STATE";
        }
    else
    {

            simulated.value.text =
         
                transform.GetSiblingIndex() % 2 == 0 ? "In Medium" : "Out of Medium";
        }
        
    }
    
    

    private void OnEnable()
    {
        Constants.onUIRefresh += Evaluate;
        Constants.controlUIUpdate += UIUpdate;
    }

   

    private void OnDisable()
    {
        Constants.onUIRefresh -= Evaluate;
        Constants.controlUIUpdate -= UIUpdate;
    }

    private void SetupListeners()
    {
        listenersSetup = true;
        
        // Any of the four toggles re-evaluates both the found and the left labels.
        foundLocal.toggle.onValueChanged.AddListener(e => Evaluate());
        foundHMI.toggle.onValueChanged.AddListener(e => Evaluate());
        leftLocal.toggle.onValueChanged.AddListener(e => Evaluate());
        leftHMI.toggle.onValueChanged.AddListener(e => Evaluate());
        // Sets HMI visibility and assessingHMI from LoopCheck at wiring time; UIUpdate keeps them
        // in step afterward.
        var hmiIsActive = Constants.uiStateByKey[Constants.UIUpdateOptions.LoopCheck];
        foundHMI.gameObject.SetActive(hmiIsActive);
        leftHMI.gameObject.SetActive(hmiIsActive);
        assessingHMI = hmiIsActive;
    }

    public void SetPassing()
    {
        // All four toggles become on when the row's parity matches the configured normal state
        // (oddRow with NO, or the other rows with NC), otherwise off; e.g. sibling index 1 with NC
        // gives oddRow false, so on. Each toggle change fires Evaluate.
        foundLocal.toggle.isOn = foundHMI.toggle.isOn =
            leftLocal.toggle.isOn = leftHMI.toggle.isOn =
                oddRow && Constants.readWrite.digitalSwitchNormalState ==
                UIAddCalibrationReadWrite.DigitalSwitchNormalState.NO
                || !oddRow && Constants.readWrite.digitalSwitchNormalState ==
                UIAddCalibrationReadWrite.DigitalSwitchNormalState.NC;
    }

    public void SetBlank()
    {
        if (!listenersSetup)
        {
            SetupListeners();
        }
        
        UpdateOnSwitchType();
    }

    private void UIUpdate()
    {
        foundHMI.gameObject.SetActive(Constants.uiStateByKey[Constants.UIUpdateOptions.LoopCheck]);
        leftHMI.gameObject.SetActive(Constants.uiStateByKey[Constants.UIUpdateOptions.LoopCheck]);
        Debug.Log("Loop check" + Constants.uiStateByKey[Constants.UIUpdateOptions.LoopCheck].ToString());
        // Follows the found HMI toggle's own active flag, so evaluation matches what is actually
        // displayed.
        assessingHMI = foundHMI.gameObject.activeSelf;
        Evaluate();
    }
    /// <summary>
    /// Stays true until SetupListeners or UIUpdate copies the LoopCheck state into it.
    /// </summary>
    public bool assessingHMI = true;
    
    
    public void Evaluate()
    {
        
        // When HMI is not assessed, the one-argument overload judges each side from its local
        // toggle alone.
        if (assessingHMI)
        {
            foundPass.value.text = XCalibration.DigitalSwitchState(oddRow, foundLocal.toggle.isOn, foundHMI.toggle.isOn)
                .ToString();
            leftPass.value.text = XCalibration.DigitalSwitchState(oddRow, leftLocal.toggle.isOn, leftHMI.toggle.isOn).ToString();
        }
        else
        {
            foundPass.value.text = XCalibration.DigitalSwitchState(oddRow, foundLocal.toggle.isOn).ToString();
            leftPass.value.text = XCalibration.DigitalSwitchState(oddRow, leftLocal.toggle.isOn).ToString();
        }
    }
}

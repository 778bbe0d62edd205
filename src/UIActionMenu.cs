/*
 * Switches three canvas groups (the menu itself, the calibration view and the modify view) on and
 * off in response to panel state and instrument selection. OnEnable starts all three off and hooks
 * CloseInstrumentMenu to PlantPanel's view-deselected event. FastSet maps an ActionMenuState to at
 * most one visible group. InstrumentQueried shows the menu and passes the instrument to the
 * previous-calibrations list. CloseInstrumentMenu restores the search menu and, while an asset is
 * still bound, reopens the menu for the selected instrument.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIActionMenu : MonoBehaviour {
    [SerializeField] private UIAddCalibrationData addCalibrationData;
    [SerializeField] private UIModifyAssetData modifyAssetData;
    
    [SerializeField] private Button instrumentCalibrationOpen;
    [SerializeField] private Button instrumentModifyOpen;

    [SerializeField] private CanvasGroup self;
    [SerializeField] private CanvasGroup instrumentCalibration;
    [SerializeField] private CanvasGroup instrumentModify;

    [SerializeField] private PlantPanel plantPanel;
    [SerializeField] private UITagSearchOvertitle overTitle;
    
    [SerializeField] private UIActionMenuPreviousCalibrations previousCalibrations;
    
    private void OnEnable() {
        Util.EnableCanvasGroup(self, false);
        Util.EnableCanvasGroup(instrumentCalibration, false);
        Util.EnableCanvasGroup(instrumentModify, false);
        
        // The event is reached through the type name, so deselecting any view in PlantPanel runs
        // CloseInstrumentMenu on this menu.
        PlantPanel.ViewDeselected += CloseInstrumentMenu;
    }

    /// <summary>
    /// After a call at most one group is on; a state matching none of the four branches leaves
    /// every group as it was.
    /// </summary>
    public void FastSet(PlantPanel.ActionMenuState state) {
        if (state == PlantPanel.ActionMenuState.none) {
            Util.EnableCanvasGroup(self, false);
            Util.EnableCanvasGroup(instrumentCalibration, false);
            Util.EnableCanvasGroup(instrumentModify, false);
        }
        else if (state == PlantPanel.ActionMenuState.showSelf) {
            Debug.LogError("here");
            Util.EnableCanvasGroup(self, true);
            Util.EnableCanvasGroup(instrumentCalibration, false);
            Util.EnableCanvasGroup(instrumentModify, false);
        }
        else if (state == PlantPanel.ActionMenuState.showModify) {
            Util.EnableCanvasGroup(self, false);
            Util.EnableCanvasGroup(instrumentCalibration, false);
            Util.EnableCanvasGroup(instrumentModify, true);
        }
        else if (state == PlantPanel.ActionMenuState.showCal) {
            Util.EnableCanvasGroup(self, false);
            Util.EnableCanvasGroup(instrumentCalibration, true);
            Util.EnableCanvasGroup(instrumentModify, false);
        }
    }
    
    /// <summary>
    /// Only the menu's own group is switched on; the calibration and modify groups keep their
    /// current state.
    /// </summary>
    public void InstrumentQueried(InstrumentObject i){
        Util.EnableCanvasGroup(self, true);
        previousCalibrations.UpdateExistingData(i);
    }

    public void CloseInstrumentMenu() {
        plantPanel.EnableInteratabilityOfSearchMenu(true);
        overTitle.Hide();
        
        // With an asset still bound, closing falls through to reopening the menu on the selected
        // instrument, so the menu is refreshed rather than hidden.
        if (SystemState.boundAsset != null) {
            InstrumentQueried(InspecRealm.instance.GetSelectedInstrument());
        }
    }
}

using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The export wizard's list of choices: the clients, sites, plants and calibrations selected.
/// </summary>
public class FileRadioFamily : PrintStickerRadioFamily
{
    public IEnumerable<string> SelectedClients => Selected("Client").Select(b => b.Value).ToList();
    public IEnumerable<string> SelectedSites => Selected("Site").Select(b => b.Value).ToList();
    public IEnumerable<string> SelectedPlants => Selected("Plant").Select(b => b.Value).ToList();
    public List<ICalibrationDataObject> SelectedCalibrations => Selected("Calibration").Select(b => b.calibration).ToList();

    /// <summary>
    /// True when the entry shown with that label is selected.
    /// </summary>
    public bool IsSelected(string label)
    {
        return GetComponentsInChildren<FilesRadioButton>().Any(b => b.Selected && b.content.text == label);
    }

    /// <summary>
    /// Selects or clears every button of the current family.
    /// </summary>
    public void UpdateChildren(bool selected)
    {
        foreach (PrintStickerRadio radio in GetPrintStickerRadios())
        {
            radio.Select(selected);
        }
    }

    IEnumerable<FilesRadioButton> Selected(string family)
    {
        return GetComponentsInChildren<FilesRadioButton>().Where(b => b.familyID == family && b.Selected);
    }
}

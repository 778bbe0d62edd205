using System;
using System.Collections.Generic;

/// <summary>
/// The export wizard's list of choices: the clients, sites, plants and calibrations selected.
/// </summary>
public class FileRadioFamily : PrintStickerRadioFamily
{
    public IEnumerable<string> SelectedClients => throw new NotImplementedException();
    public IEnumerable<string> SelectedSites => throw new NotImplementedException();
    public IEnumerable<string> SelectedPlants => throw new NotImplementedException();
    public List<ICalibrationDataObject> SelectedCalibrations => throw new NotImplementedException();

    /// <summary>
    /// Finds the buttons under this object again; the flag chooses whether they start selected.
    /// </summary>
    public void UpdateChildren(bool selected)
    {
        throw new NotImplementedException();
    }
}

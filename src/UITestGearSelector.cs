using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The calibration form's test gear and visual inspection section: one toggle per item of the
/// client's test gear, named after it, and one per inspection answer.
/// </summary>
public class UITestGearSelector : MonoBehaviour
{
    [SerializeField] private Toggle gearOption;
    [SerializeField] private Transform gearList;

    public Toggle inspectionPhysicalCondition;
    public Toggle tagCorrectAndReadable;
    public Toggle inspectionOperationRangeCorrect;
    public Toggle indicatorRangeCorrect;
    public Toggle supplySettingsCorrect;
    public Toggle hazardousAreaDossierUpdated;
    public Toggle airElectricalConnectionsOK;

    /// <summary>
    /// What is chosen on the section now.
    /// </summary>
    public TestGearSelection DataObject => new TestGearSelection()
    {
        usedTestGear = gearList.GetComponentsInChildren<Toggle>(true).Where(t => t.isOn).Select(t => t.name).ToList(),
        inspection = new CalibrationInspectionDataObject()
        {
            inspectionPhysicalCondition = inspectionPhysicalCondition.isOn,
            tagCorrectAndReadable = tagCorrectAndReadable.isOn,
            inspectionOperationRangeCorrect = inspectionOperationRangeCorrect.isOn,
            indicatorRangeCorrect = indicatorRangeCorrect.isOn,
            supplySettingsCorrect = supplySettingsCorrect.isOn,
            hazardousAreaDossierUpdated = hazardousAreaDossierUpdated.isOn,
            airElectricalConnectionsOK = airElectricalConnectionsOK.isOn,
        },
    };

    /// <summary>
    /// Lists the client's test gear with the used items on (a used item no longer in the list is
    /// kept at its end), and shows the inspection answers; none for a new calibration.
    /// </summary>
    public void Set(string clientIdentifier, IEnumerable<string> used, CalibrationInspectionDataObject inspection)
    {
        Util.DestroyChildren(gearList, true);
        List<string> chosen = used?.ToList() ?? new List<string>();
        List<string> names = InstrumentUtil.LoadTestGearListObject(clientIdentifier).SortedTestGearSetDetails.Select(g => g.humanReadable).ToList();
        foreach (string name in names.Concat(chosen.Except(names)))
        {
            Toggle option = Instantiate(gearOption, gearList);
            option.name = name;
            option.isOn = chosen.Contains(name);
        }
        inspectionPhysicalCondition.isOn = inspection?.inspectionPhysicalCondition ?? false;
        tagCorrectAndReadable.isOn = inspection?.tagCorrectAndReadable ?? false;
        inspectionOperationRangeCorrect.isOn = inspection?.inspectionOperationRangeCorrect ?? false;
        indicatorRangeCorrect.isOn = inspection?.indicatorRangeCorrect ?? false;
        supplySettingsCorrect.isOn = inspection?.supplySettingsCorrect ?? false;
        hazardousAreaDossierUpdated.isOn = inspection?.hazardousAreaDossierUpdated ?? false;
        airElectricalConnectionsOK.isOn = inspection?.airElectricalConnectionsOK ?? false;
    }
}

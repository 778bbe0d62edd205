/// <summary>
/// Builds the test gear and inspection records of a calibration from the form's test gear
/// section.
/// </summary>
public class CalibrationSubObject
{
    public TestGearDataObject testGearData;
    public CalibrationInspectionDataObject inspectionData;

    public CalibrationSubObject(TestGearSelection selection)
    {
        testGearData = new TestGearDataObject();
        foreach (string gear in selection.usedTestGear)
        {
            testGearData.usedTestGear.Add(new StringRealmObject() { value = gear });
        }
        inspectionData = new CalibrationInspectionDataObject()
        {
            inspectionPhysicalCondition = selection.inspectionPhysicalCondition,
            tagCorrectAndReadable = selection.tagCorrectAndReadable,
            inspectionOperationRangeCorrect = selection.inspectionOperationRangeCorrect,
            indicatorRangeCorrect = selection.indicatorRangeCorrect,
            supplySettingsCorrect = selection.supplySettingsCorrect,
            hazardousAreaDossierUpdated = selection.hazardousAreaDossierUpdated,
            airElectricalConnectionsOK = selection.airElectricalConnectionsOK,
        };
    }
}

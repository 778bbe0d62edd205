/// <summary>
/// The test gear and inspection records of a calibration, from the form's test gear section.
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
        inspectionData = selection.inspection;
    }
}

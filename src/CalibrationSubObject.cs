using System;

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
        throw new NotImplementedException();
    }
}

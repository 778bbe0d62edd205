using System.Collections.Generic;

/// <summary>
/// The choices of the test gear section: the names of the gear used and the inspection answers.
/// CalibrationSubObject turns it into the stored records.
/// </summary>
public class TestGearSelection
{
    public List<string> usedTestGear;
    public CalibrationInspectionDataObject inspection;
}

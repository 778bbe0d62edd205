using System;
using System.Collections.Generic;

/// <summary>
/// The choices of the test gear section: the names of the gear used and the inspection answers.
/// CalibrationSubObject turns it into the stored records.
/// </summary>
[Serializable]
public class TestGearSelection
{
    public List<string> usedTestGear = new List<string>();

    public bool inspectionPhysicalCondition;
    public bool tagCorrectAndReadable;
    public bool inspectionOperationRangeCorrect;
    public bool indicatorRangeCorrect;
    public bool supplySettingsCorrect;
    public bool hazardousAreaDossierUpdated;
    public bool airElectricalConnectionsOK;
}

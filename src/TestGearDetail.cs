/// <summary>
/// A test gear row as printed on a certificate; a plain copy of a TestGearSetDetail.
/// </summary>
public class TestGearDetail
{
    public string humanReadable;
    public string serial;
    public string calibrationExpiry;

    public TestGearDetail(string humanReadable, string serial, string calibrationExpiry)
    {
        this.humanReadable = humanReadable;
        this.serial = serial;
        this.calibrationExpiry = calibrationExpiry;
    }
}

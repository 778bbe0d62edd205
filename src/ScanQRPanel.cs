/// <summary>
/// Reads an instrument's QR code or takes photographs.
/// </summary>
public class ScanQRPanel : UIPanel
{
    public bool takingPhotosMode;
}

/// <summary>
/// The camera screen; the "ATTACH PHOTO" title puts it into photo mode.
/// </summary>
public class ScanQRPanel : UIPanel
{
    public bool takingPhotosMode;
}

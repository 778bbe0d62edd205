/// <summary>
/// The sign-up screen; like sign-in, it shows without the navigation chrome.
/// </summary>
public class CreateAccountPanel : UIPanel
{
}

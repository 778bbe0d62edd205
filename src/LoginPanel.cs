/// <summary>
/// Sign-in.
/// </summary>
public class LoginPanel : UIPanel
{
}

/// <summary>
/// Account creation.
/// </summary>
public class CreateAccountPanel : UIPanel
{
}

/*
 * Signs a user in from the e-mail and password fields. The sign-in button starts an asynchronous
 * login. A failure leaves the panel open with an error message. A success announces the opened
 * domain, closes this panel and opens the home screen.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start screen: signs in with e-mail and password, then opens the main screen.
/// </summary>
public class LoginPanel : UIPanel
{
    [SerializeField] private TMP_InputField email;
    [SerializeField] private TMP_InputField password;
    [SerializeField] private Button signIn;
    [SerializeField] private Button resetPassword;
    [SerializeField] private TMP_Text message;

    public override void Start()
    {
        base.Start();
        signIn.onClick.AddListener(SignIn);
        resetPassword.onClick.AddListener(() => ContextTarget.ShowPanel<ResetPasswordPanel>());
    }

    public override void OnOpen()
    {
        base.OnOpen();
        message.text = "";
    }

    private async void SignIn()
    {
        // The button stays disabled while the login is awaited, so repeated clicks cannot start a
        // second request; it is enabled again whatever the result.
        signIn.interactable = false;
        bool signedIn = await InspecRealm.instance.Login(email.text, password.text);
        signIn.interactable = true;
        if (!signedIn)
        {
            message.text = "THE E-MAIL OR PASSWORD IS NOT RECOGNISED";
            return;
        }
        message.text = "";
        SystemState.OnDomainUpdated.Invoke(null, SystemState.Position.Open);
        ContextTarget.Close(this);
        ContextTarget.OpenScreen(ContextOptions.ContextOption.Home);
    }
}

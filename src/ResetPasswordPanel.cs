/*
 * Runs a two-stage password reset: the user enters an email and requests a token, then types the
 * token and, if it matches, sets a new password. Every handler works through currentPlatform,
 * which picks the mobile or desktop element set from Constants.mobileBuild on each read. Start
 * wires the email field and set-password button once, while OnOpen calls ResetForEntry to clear
 * the fields and rewire the send, continue and token handlers. A successful reset copies the
 * credentials into the main login fields and closes the panel.
 */
using System;
using Newtonsoft.Json.Linq;
using Realms;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ResetPasswordPanel : UIPanel
{
    /// <summary>
    /// Re-evaluated on every read, so it checks whatever the email and token fields hold at that
    /// moment.
    /// </summary>
    bool tokenMatches
    {
        get
        {
            return InspecRealm.instance.IsResetTokenValid(currentPlatform.emailAddress.text, currentPlatform.tokenInput.text);
        }
    }

    /// <summary>
    /// One set of widgets per layout; the handlers only touch the instance chosen by
    /// currentPlatform.
    /// </summary>
    public class ResetPasswordElements : PlatformFunctionShare
    {
        [SerializeField] public CanvasGroup continueWithTokenCanvas;
        [SerializeField] public CanvasGroup panelSendToken;
        [SerializeField] public CanvasGroup panelResetPassword;
        [SerializeField] public TMP_InputField emailAddress;
        [SerializeField] public TMP_InputField tokenInput;

        [SerializeField] public TMP_InputField newPaswordSet;
        [SerializeField] public TMP_InputField newPasswordSetConfirm;

        [SerializeField] public Button resetPasswordButton;
        [SerializeField] public Button continueWithToken;
        [SerializeField] public Button setNewPassword;

        [SerializeField] public TMP_Text onResetSend;
        [SerializeField] public TMP_Text pleaseCheckToken;
        [SerializeField] public TMP_Text emailAddressConfirm;
        [SerializeField] public TMP_Text createNewPasswordLabel;

        [SerializeField] public TMP_InputField mainLogin;
        [SerializeField] public TMP_InputField mainPassword;
    }

    public ResetPasswordElements mobile;
    public ResetPasswordElements desktop;

    public ResetPasswordElements currentPlatform
    {
        get
        {
            return Constants.mobileBuild ? mobile : desktop;
        }
    }

    void Try()
    {
        desktop.Match(desktop, mobile);
    }
    public override void Start()
    {
        base.Start();

        currentPlatform.emailAddress.onValueChanged.AddListener((email) => { EmailAddressUpdated(email); });
        currentPlatform.setNewPassword.onClick.AddListener(SetNewPassword);

        mobile.SetActive();
        desktop.SetActive();
    }

    void EmailAddressUpdated(string email)
    {
        currentPlatform.resetPasswordButton.interactable = email.Length > 0;
    }

    void ResetForEntry()
    {
        Util.EnableCanvasGroup(currentPlatform.continueWithTokenCanvas, false);
        // Chained assignment clears the email, token, both password fields and the status text in
        // one statement.
        currentPlatform.newPasswordSetConfirm.text = currentPlatform.onResetSend.text = currentPlatform.newPaswordSet.text = currentPlatform.tokenInput.text = currentPlatform.emailAddress.text = "";
        // Listeners are removed before being added again so that opening the panel repeatedly does
        // not stack duplicate handlers on these controls.
        currentPlatform.resetPasswordButton.onClick.RemoveAllListeners();
        currentPlatform.continueWithToken.onClick.RemoveAllListeners();
        currentPlatform.tokenInput.onValueChanged.RemoveAllListeners();

        currentPlatform.resetPasswordButton.interactable = false;
        currentPlatform.resetPasswordButton.onClick.AddListener(ResetPassword);
        currentPlatform.continueWithToken.onClick.AddListener(PassToken);
        
        // Hides the token error and keeps Continue disabled until OnTokenUpdated sees a non-empty
        // token.
        currentPlatform.pleaseCheckToken.alpha = 0;
        currentPlatform.continueWithToken.interactable = false;

        currentPlatform.tokenInput.onValueChanged.AddListener((token) => { OnTokenUpdated(token); });
    }

    public override void OnOpen()
    {
        base.OnOpen();
        ResetForEntry();

        //show the email panel
        Util.EnableCanvasGroup(currentPlatform.panelSendToken, true);
        //turn off reset password panel
        Util.EnableCanvasGroup(currentPlatform.panelResetPassword, false);
    }

    async void ResetPassword()
    {
        // The confirmation text and token entry area appear before the request is awaited, and the
        // send button is disabled so it cannot be pressed again mid-request; the returned value is
        // only logged.
        currentPlatform.onResetSend.text = "An email has been sent to " + currentPlatform.emailAddress.text + " with a reset token. Please enter this token below.";
        Util.EnableCanvasGroup(currentPlatform.continueWithTokenCanvas, true);
        //this sets and mails the token
        currentPlatform.resetPasswordButton.interactable = false;
        var userFound = await InspecRealm.instance.SetResetTokenAsync(currentPlatform.emailAddress.text);

        Debug.Log(userFound.ToString());
    }

    void PassToken()
    {
        // On a match the email stage is hidden and the new-password stage shown; otherwise the
        // error text stays visible until the token is edited again.
        if (tokenMatches)
        {
            Util.EnableCanvasGroup(currentPlatform.panelSendToken, false);
            Util.EnableCanvasGroup(currentPlatform.panelResetPassword, true);
            currentPlatform.emailAddressConfirm.text = currentPlatform.emailAddress.text;
        }
        else
        {
            currentPlatform.pleaseCheckToken.alpha = 1;
        }
    }

    async void SetNewPassword()
    {
        // Length is checked before equality, so a 6-character password is rejected with the length
        // message even when both fields match.
        if (currentPlatform.newPaswordSet.text.Length < 7)
        {
            currentPlatform.createNewPasswordLabel.text = "Please use a password 7 or more characters long".ToUpper();
            return;
        }

        if (currentPlatform.newPaswordSet.text != currentPlatform.newPasswordSetConfirm.text)
        {
            currentPlatform.createNewPasswordLabel.text = "Passwords need to match".ToUpper();
            return;
        }

        // The token and email come from the fields filled in the earlier stages, which still hold
        // their values here.
        var outcome = await InspecRealm.instance.ResetPassword(currentPlatform.tokenInput.text, currentPlatform.emailAddress.text, currentPlatform.newPaswordSet.text);
        Debug.Log("Outcome of reset password--  " + currentPlatform.emailAddress.text + " " + outcome);
        if (outcome)
        {
            currentPlatform.createNewPasswordLabel.text = "New Password Created.";
            // Prefills the main login fields so the user can sign in with the new password
            // straight away.
            currentPlatform.mainLogin.text = currentPlatform.emailAddress.text;
            currentPlatform.mainPassword.text = currentPlatform.newPaswordSet.text;

            ClosePanel();
        }
        else
        {
            currentPlatform.createNewPasswordLabel.text = "SOMETHING HAS GONE WRONG, THIS ERROR HAS BEEN REPORTED.";

        }
    }

    void OnTokenUpdated(string token)
    {
        currentPlatform.pleaseCheckToken.alpha = 0;
        currentPlatform.continueWithToken.interactable = token.Length > 0;
    }
}

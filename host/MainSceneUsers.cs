// The users part of the scene: the workgroup settings page on the Settings screen with its user
// and workgroup dialogs, and the password reset screen that the sign-in screen opens.
using System;
using System.Linq;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;
using Option = ContextOptions.ContextOption;

public static partial class MainScene
{
    /// <summary>
    /// Builds the Workgroups page under the Settings panel, its three dialogs and the Reset
    /// Password panel. It also binds the sign-in panel's e-mail and password boxes so that both
    /// reset layouts can write into them. The dialogs are created as children of the page and
    /// handed to it only after all three exist.
    /// </summary>
    static partial void Users(UIPanel settings)
    {
        // Takes the child button named button under parent and stores it on owner under that name.
        // It then adds a label child with the given text and stores that under the label name.
        Button Labelled(object owner, string button, string label, Transform parent, string text)
        {
            var b = Child<Button>(button, parent);
            Scene.Set(owner, button, b);
            Scene.Set(owner, label, Text(label, b.transform, text));
            return b;
        }

        var workgroups = Scene.Add<SettingsPanelWorkgroup>("Workgroups", settings.transform, w =>
        {
            Transform t = w.transform;
            Scene.Set(w, "workgroupList", Child<RectTransform>("workgroupList", t));
            Scene.Set(w, "createWorkgroup", Child<Button>("createWorkgroup", t));
            Scene.Set(w, "editWorkgroup", Child<Button>("editWorkgroup", t));
            Scene.Set(w, "selectedWorkgroup", Child<TextMeshProUGUI>("selectedWorkgroup", t));
            Scene.Set(w, "userList", Child<RectTransform>("userList", t));
            Scene.Set(w, "createUser", Child<Button>("createUser", t));
            Scene.Set(w, "editUser", Child<Button>("editUser", t));
            Scene.Set(w, "quickAddUser", Child<Button>("quickAddUser", t));
            // Workgroup list entries are buttons. User entries show white text on blue when
            // selected and black on white otherwise.
            Scene.Set(w, "workgroupItem", Scene.Prefab<SettingsPanelWorkgroupItem>("workgroup", i => Scene.Set(i, "button", i.gameObject.AddComponent<Button>())));
            Scene.Set(w, "userItem", Scene.Prefab<UIUserSelectable>("user", u =>
            {
                Scene.Set(u, "selectedBackingColor", new Color(0.2f, 0.45f, 0.8f));
                Scene.Set(u, "nonSelectedBackingColor", Color.white);
                Scene.Set(u, "selectedTextColor", Color.white);
                Scene.Set(u, "nonSelectedTextColor", Color.black);
            }));
        });
        // The dialogs are built under the page, so they move with it and go inactive with it.
        Transform page = workgroups.transform;

        var userDialog = Scene.Add<CreateUserDialog>("UserDialog", page, d =>
        {
            Transform t = d.transform;
            var canvas = d.gameObject.AddComponent<CanvasGroup>();
            // The dialog starts with its canvas group disabled.
            Util.EnableCanvasGroup(canvas, false);
            Scene.Set(d, "canvas", canvas);
            Scene.Set(d, "panelWorkgroup", workgroups);
            // The same page is stored under two field names, panelWorkgroup and
            // settingsPanelWorkgroup.
            Scene.Set(d, "settingsPanelWorkgroup", workgroups);
            Scene.Set(d, "title", Child<TextMeshProUGUI>("title", t));
            d.firstName = Child<TMP_InputField>("firstName", t);
            d.lastName = Child<TMP_InputField>("lastName", t);
            d.emailAddress = Child<TMP_InputField>("emailAddress", t);
            d.privledgeLevel = Child<TMP_Dropdown>("privledgeLevel", t);
            // The privilege choices are the UserPrivilege names in the order Enum.GetNames gives,
            // which is by the members' values. A dropdown index and an enum value agree only when
            // the values run from zero without gaps.
            d.privledgeLevel.AddOptions(Enum.GetNames(typeof(UserObject.UserPrivilege)).ToList());
            var none = Child<CanvasGroup>("noSignatureOnFile", t);
            // The no-signature group carries only this fixed label.
            Text("label", none.transform, "NO SIGNATURE ON FILE");
            Scene.Set(d, "noSignatureOnFile", none);
            var view = Child<CanvasGroup>("signatureView", t);
            Scene.Set(d, "signatureView", view);
            Scene.Set(d, "showSignatureAsEdiable", Child<ProceduralImage>("showSignatureAsEdiable", view.transform));
            // The pad sits inside the signature view, so that view's canvas group also governs the
            // pad.
            var pad = Child<SignaturePad>("signaturePad", view.transform);
            Scene.Set(d, "signaturePad", pad);
            var edit = Child<CanvasGroup>("editSignatureCanvas", t);
            Scene.Set(d, "editSignatureCanvas", edit);
            Labelled(d, "editSignatureButton", "addOrEditSignature", edit.transform, "ADD SIGNATURE");
            var editing = Child<CanvasGroup>("editInProgressButtons", t);
            Scene.Set(d, "editInProgressButtons", editing);
            // Only the clear button gets a listener here, wired straight to the pad; discard and
            // save are passed to the dialog without listeners.
            Scene.Set(d, "clearSignatureButton", Button("clearSignatureButton", editing.transform, () => pad.ClearSignature()));
            Scene.Set(d, "discardSignatureChangesButton", Child<Button>("discardSignatureChangesButton", editing.transform));
            Scene.Set(d, "saveSignatureChangesButton", Child<Button>("saveSignatureChangesButton", editing.transform));
            Labelled(d, "createButton", "createSave", t, "CREATE");
            Scene.Set(d, "cancelButton", Child<Button>("cancelButton", t));
            // CREATE and DELETE are only the labels' starting texts. The text objects are stored
            // on the dialog under createSave and deleteButtonText.
            Labelled(d, "deleteButton", "deleteButtonText", t, "DELETE");
            Scene.Set(d, "cancelDeleteButton", Child<Button>("cancelDeleteButton", t));
        });

        var workgroupDialog = Scene.Add<CreateWorkgroupDialog>("WorkgroupDialog", page, d =>
        {
            Transform t = d.transform;
            var canvas = d.gameObject.AddComponent<CanvasGroup>();
            // Hidden at start in the same way as the user dialog.
            Util.EnableCanvasGroup(canvas, false);
            Scene.Set(d, "canvas", canvas);
            Scene.Set(d, "settingsPanel", workgroups);
            Scene.Set(d, "title", Child<TextMeshProUGUI>("title", t));
            Scene.Set(d, "workgroupName", Child<TMP_InputField>("workgroupName", t));
            var shared = Child<Transform>("sharedAccountEmailParent", t).gameObject;
            Scene.Set(d, "sharedAccountEmailParent", shared);
            var sharedEmail = Child<TMP_InputField>("workgroupSharedEmail", shared.transform);
            // The shared-account e-mail is shown but cannot be edited.
            sharedEmail.interactable = false;
            Scene.Set(d, "workgroupSharedEmail", sharedEmail);
            Scene.Set(d, "workgroupUserBuildPoint", Child<RectTransform>("members", t));
            Scene.Set(d, "users", Scene.Prefab<CreateWorkgroupUserItem>("member"));
            Labelled(d, "createWorkgroup", "createWorkgroupText", t, "CREATE");
            Scene.Set(d, "cancelCreation", Child<Button>("cancelCreation", t));
            Labelled(d, "deleteWorkgroup", "deleteWorkgroupButtonText", t, "DELETE");
            Scene.Set(d, "cancelDeleteButton", Child<Button>("cancelDeleteButton", t));
            // Only the note's GameObject is stored on the dialog.
            Scene.Set(d, "ownerNoDeleteLabel", Text("ownerNoDeleteLabel", t, "ONLY THE OWNER WORKGROUP DELETES WORKGROUPS, AND NEVER ITSELF").gameObject);
        });

        // The quick-add dialog starts as an inactive object rather than as a disabled canvas
        // group.
        var newUserDialog = Scene.Add<CreateNewUserDialog>("QuickUserDialog", page, d => d.gameObject.SetActive(false));
        // The page gets its dialogs only now, after each has been built with the page as its
        // parent.
        Scene.Set(workgroups, "workgroupDialog", workgroupDialog);
        Scene.Set(workgroups, "userDialog", userDialog);
        Scene.Set(workgroups, "newUserDialog", newUserDialog);

        // The sign-in screen's e-mail and password boxes, which a finished reset fills in.
        var login = (LoginPanel)panels.GetComponent<ContextTarget>().startPanel;
        // Both boxes are looked up under the sign-in panel, which is the ContextTarget's start
        // panel, and are bound back onto it.
        var loginEmail = Child<TMP_InputField>("email", login.transform);
        var loginPassword = Child<TMP_InputField>("password", login.transform);
        Scene.Set(login, "email", loginEmail);
        Scene.Set(login, "password", loginPassword);

        // Builds one reset layout under parent: a send-token panel with the token step nested
        // inside it, and a reset panel for the new password. Both layouts get the same sign-in
        // boxes as mainLogin and mainPassword.
        ResetPasswordPanel.ResetPasswordElements Elements(string name, Transform parent, bool mobile)
        {
            var root = Child<RectTransform>(name, parent);
            var e = new ResetPasswordPanel.ResetPasswordElements { root = root.gameObject, mobile = mobile, mainLogin = loginEmail, mainPassword = loginPassword };
            e.panelSendToken = Child<CanvasGroup>("panelSendToken", root);
            Transform send = e.panelSendToken.transform;
            e.emailAddress = Child<TMP_InputField>("emailAddress", send);
            e.resetPasswordButton = Child<Button>("resetPasswordButton", send);
            e.onResetSend = Child<TextMeshProUGUI>("onResetSend", send);
            // The token step is a child of the send-token panel, not a sibling of it.
            e.continueWithTokenCanvas = Child<CanvasGroup>("continueWithTokenCanvas", send);
            Transform token = e.continueWithTokenCanvas.transform;
            e.tokenInput = Child<TMP_InputField>("tokenInput", token);
            e.continueWithToken = Child<Button>("continueWithToken", token);
            e.pleaseCheckToken = Text("pleaseCheckToken", token, "PLEASE CHECK THE TOKEN");
            e.panelResetPassword = Child<CanvasGroup>("panelResetPassword", root);
            Transform reset = e.panelResetPassword.transform;
            e.emailAddressConfirm = Child<TextMeshProUGUI>("emailAddressConfirm", reset);
            e.createNewPasswordLabel = Text("createNewPasswordLabel", reset, "CREATE A NEW PASSWORD");
            e.newPaswordSet = Child<TMP_InputField>("newPaswordSet", reset);
            e.newPasswordSetConfirm = Child<TMP_InputField>("newPasswordSetConfirm", reset);
            e.setNewPassword = Child<Button>("setNewPassword", reset);
            return e;
        }
        // The desktop and mobile layouts share one shape and differ only in their root name and
        // mobile flag.
        Panel<ResetPasswordPanel>("ResetPassword", "RESET PASSWORD", p =>
        {
            p.desktop = Elements("Desktop", p.transform, false);
            p.mobile = Elements("Mobile", p.transform, true);
        }, Option.CloseWindow);
    }
}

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
    static partial void Users(UIPanel settings)
    {
        T Add<T>(string name, Transform parent) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }
        TMP_Text Text(string name, Transform parent, string text)
        {
            var t = Add<TextMeshProUGUI>(name, parent);
            t.text = text;
            return t;
        }
        Button Labelled(object owner, string button, string label, Transform parent, string text)
        {
            var b = Add<Button>(button, parent);
            Scene.Set(owner, button, b);
            Scene.Set(owner, label, Text(label, b.transform, text));
            return b;
        }

        var workgroups = Scene.Add<SettingsPanelWorkgroup>("Workgroups", settings.transform, w =>
        {
            Transform t = w.transform;
            Scene.Set(w, "workgroupList", Add<RectTransform>("workgroupList", t));
            Scene.Set(w, "createWorkgroup", Add<Button>("createWorkgroup", t));
            Scene.Set(w, "editWorkgroup", Add<Button>("editWorkgroup", t));
            Scene.Set(w, "selectedWorkgroup", Add<TextMeshProUGUI>("selectedWorkgroup", t));
            Scene.Set(w, "userList", Add<RectTransform>("userList", t));
            Scene.Set(w, "createUser", Add<Button>("createUser", t));
            Scene.Set(w, "editUser", Add<Button>("editUser", t));
            Scene.Set(w, "quickAddUser", Add<Button>("quickAddUser", t));
            Scene.Set(w, "workgroupItem", Scene.Prefab<SettingsPanelWorkgroupItem>("workgroup", i => Scene.Set(i, "button", i.gameObject.AddComponent<Button>())));
            Scene.Set(w, "userItem", Scene.Prefab<UIUserSelectable>("user", u =>
            {
                Scene.Set(u, "selectedBackingColor", new Color(0.2f, 0.45f, 0.8f));
                Scene.Set(u, "nonSelectedBackingColor", Color.white);
                Scene.Set(u, "selectedTextColor", Color.white);
                Scene.Set(u, "nonSelectedTextColor", Color.black);
            }));
        });
        Transform page = workgroups.transform;

        var userDialog = Scene.Add<CreateUserDialog>("UserDialog", page, d =>
        {
            Transform t = d.transform;
            var canvas = d.gameObject.AddComponent<CanvasGroup>();
            Util.EnableCanvasGroup(canvas, false);
            Scene.Set(d, "canvas", canvas);
            Scene.Set(d, "panelWorkgroup", workgroups);
            Scene.Set(d, "settingsPanelWorkgroup", workgroups);
            Scene.Set(d, "title", Add<TextMeshProUGUI>("title", t));
            d.firstName = Add<TMP_InputField>("firstName", t);
            d.lastName = Add<TMP_InputField>("lastName", t);
            d.emailAddress = Add<TMP_InputField>("emailAddress", t);
            d.privledgeLevel = Add<TMP_Dropdown>("privledgeLevel", t);
            d.privledgeLevel.AddOptions(Enum.GetNames(typeof(UserObject.UserPrivilege)).ToList());
            var none = Add<CanvasGroup>("noSignatureOnFile", t);
            Text("label", none.transform, "NO SIGNATURE ON FILE");
            Scene.Set(d, "noSignatureOnFile", none);
            var view = Add<CanvasGroup>("signatureView", t);
            Scene.Set(d, "signatureView", view);
            Scene.Set(d, "showSignatureAsEdiable", Add<ProceduralImage>("showSignatureAsEdiable", view.transform));
            var pad = Add<SignaturePad>("signaturePad", view.transform);
            Scene.Set(d, "signaturePad", pad);
            var edit = Add<CanvasGroup>("editSignatureCanvas", t);
            Scene.Set(d, "editSignatureCanvas", edit);
            Labelled(d, "editSignatureButton", "addOrEditSignature", edit.transform, "ADD SIGNATURE");
            var editing = Add<CanvasGroup>("editInProgressButtons", t);
            Scene.Set(d, "editInProgressButtons", editing);
            Scene.Set(d, "clearSignatureButton", Button("clearSignatureButton", editing.transform, () => pad.ClearSignature()));
            Scene.Set(d, "discardSignatureChangesButton", Add<Button>("discardSignatureChangesButton", editing.transform));
            Scene.Set(d, "saveSignatureChangesButton", Add<Button>("saveSignatureChangesButton", editing.transform));
            Labelled(d, "createButton", "createSave", t, "CREATE");
            Scene.Set(d, "cancelButton", Add<Button>("cancelButton", t));
            Labelled(d, "deleteButton", "deleteButtonText", t, "DELETE");
            Scene.Set(d, "cancelDeleteButton", Add<Button>("cancelDeleteButton", t));
        });

        var workgroupDialog = Scene.Add<CreateWorkgroupDialog>("WorkgroupDialog", page, d =>
        {
            Transform t = d.transform;
            var canvas = d.gameObject.AddComponent<CanvasGroup>();
            Util.EnableCanvasGroup(canvas, false);
            Scene.Set(d, "canvas", canvas);
            Scene.Set(d, "settingsPanel", workgroups);
            Scene.Set(d, "title", Add<TextMeshProUGUI>("title", t));
            Scene.Set(d, "workgroupName", Add<TMP_InputField>("workgroupName", t));
            var shared = new GameObject("sharedAccountEmailParent");
            shared.transform.SetParent(t, false);
            Scene.Set(d, "sharedAccountEmailParent", shared);
            var sharedEmail = Add<TMP_InputField>("workgroupSharedEmail", shared.transform);
            sharedEmail.interactable = false;
            Scene.Set(d, "workgroupSharedEmail", sharedEmail);
            Scene.Set(d, "workgroupUserBuildPoint", Add<RectTransform>("members", t));
            Scene.Set(d, "users", Scene.Prefab<CreateWorkgroupUserItem>("member"));
            Labelled(d, "createWorkgroup", "createWorkgroupText", t, "CREATE");
            Scene.Set(d, "cancelCreation", Add<Button>("cancelCreation", t));
            Labelled(d, "deleteWorkgroup", "deleteWorkgroupButtonText", t, "DELETE");
            Scene.Set(d, "cancelDeleteButton", Add<Button>("cancelDeleteButton", t));
            Scene.Set(d, "ownerNoDeleteLabel", Text("ownerNoDeleteLabel", t, "ONLY THE OWNER WORKGROUP DELETES WORKGROUPS, AND NEVER ITSELF").gameObject);
        });

        var newUserDialog = Scene.Add<CreateNewUserDialog>("QuickUserDialog", page, d => d.gameObject.SetActive(false));
        Scene.Set(workgroups, "workgroupDialog", workgroupDialog);
        Scene.Set(workgroups, "userDialog", userDialog);
        Scene.Set(workgroups, "newUserDialog", newUserDialog);

        // The sign-in screen's e-mail and password boxes, which a finished reset fills in.
        var login = (LoginPanel)panels.GetComponent<ContextTarget>().startPanel;
        var loginEmail = Add<TMP_InputField>("email", login.transform);
        var loginPassword = Add<TMP_InputField>("password", login.transform);
        Scene.Set(login, "email", loginEmail);
        Scene.Set(login, "password", loginPassword);

        ResetPasswordPanel.ResetPasswordElements Elements(string name, Transform parent, bool mobile)
        {
            var root = Add<RectTransform>(name, parent);
            var e = new ResetPasswordPanel.ResetPasswordElements { root = root.gameObject, mobile = mobile, mainLogin = loginEmail, mainPassword = loginPassword };
            e.panelSendToken = Add<CanvasGroup>("panelSendToken", root);
            Transform send = e.panelSendToken.transform;
            e.emailAddress = Add<TMP_InputField>("emailAddress", send);
            e.resetPasswordButton = Add<Button>("resetPasswordButton", send);
            e.onResetSend = Add<TextMeshProUGUI>("onResetSend", send);
            e.continueWithTokenCanvas = Add<CanvasGroup>("continueWithTokenCanvas", send);
            Transform token = e.continueWithTokenCanvas.transform;
            e.tokenInput = Add<TMP_InputField>("tokenInput", token);
            e.continueWithToken = Add<Button>("continueWithToken", token);
            e.pleaseCheckToken = Text("pleaseCheckToken", token, "PLEASE CHECK THE TOKEN");
            e.panelResetPassword = Add<CanvasGroup>("panelResetPassword", root);
            Transform reset = e.panelResetPassword.transform;
            e.emailAddressConfirm = Add<TextMeshProUGUI>("emailAddressConfirm", reset);
            e.createNewPasswordLabel = Text("createNewPasswordLabel", reset, "CREATE A NEW PASSWORD");
            e.newPaswordSet = Add<TMP_InputField>("newPaswordSet", reset);
            e.newPasswordSetConfirm = Add<TMP_InputField>("newPasswordSetConfirm", reset);
            e.setNewPassword = Add<Button>("setNewPassword", reset);
            return e;
        }
        Panel<ResetPasswordPanel>("ResetPassword", "RESET PASSWORD", p =>
        {
            p.desktop = Elements("Desktop", p.transform, false);
            p.mobile = Elements("Mobile", p.transform, true);
        }, Option.CloseWindow);
    }
}

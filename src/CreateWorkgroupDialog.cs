/*
 * Modal dialog for creating a workgroup or editing an existing one, including a growing list of
 * user rows. Rows are CreateWorkgroupUserItem instances under workgroupUserBuildPoint, also
 * tracked in usersBelongingToWorkgroup. Whenever the last row is filled, another blank row is
 * added. Save turns the filled rows into new UserObjects and passes them, with the name, to
 * InspecRealm for creation or update. It then closes the dialog and refreshes the settings panel.
 * Delete uses the same two-click confirm pattern as the other dialogs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using Realms;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class CreateWorkgroupDialog : MonoBehaviour
{
    [SerializeField]
    private TMP_InputField workgroupName;

    [SerializeField]
    private TMP_InputField workgroupIdentifier;

    [SerializeField]
    private TMP_InputField workgroupSharedEmail;

    [SerializeField]
    private Button createWorkgroup;

    [SerializeField]
    private Button deleteWorkgroup;

    [SerializeField]
    private Button cancelCreation;

    [SerializeField]
    private Button cancelDeleteButton;

    /// <summary>
    /// Prefab template cloned for every user row.
    /// </summary>
    [SerializeField]
    private CreateWorkgroupUserItem users;

    [SerializeField]
    private TMP_Text title;

    [SerializeField]
    private TMP_Text createWorkgroupText;

    [SerializeField]
    private TMP_Text deleteWorkgroupButtonText;

    [SerializeField]
    private GameObject ownerNoDeleteLabel;

    [SerializeField]
    private GameObject sharedAccountEmailParent;

    public delegate void NewWorkgroupCreated();

    /// <summary>
    /// Starts as an empty delegate so invoking it needs no subscriber.
    /// </summary>
    public NewWorkgroupCreated onNewWorkgroupCreated = () => { };

    [SerializeField]
    private SettingsPanelWorkgroup settingsPanel;

    [SerializeField]
    private CanvasGroup canvas;

    /// <summary>
    /// Row list in display order; its last entry is expected to be the blank row that grows the
    /// list.
    /// </summary>
    private List<CreateWorkgroupUserItem> usersBelongingToWorkgroup;

    [SerializeField]
    private Transform workgroupUserBuildPoint;

    private bool creating;

    private bool deleteFirstClick;

    /// <summary>
    /// The group being edited; it is not cleared by Set(), so only the edit path should rely on it.
    /// </summary>
    public UserGroup currentUserGroup;

    void Start()
    {
        createWorkgroup.onClick.AddListener(() => { SaveWorkgroup(); });
        cancelCreation.onClick.AddListener(() => { OpenDialog(false); });
        deleteWorkgroup.onClick.AddListener(() => { DeletePressed(); });
        cancelDeleteButton.onClick.AddListener(CancelDelete);
    }

    void CancelDelete()
    {
        deleteFirstClick = false;
        cancelDeleteButton.gameObject.SetActive(false);
        deleteWorkgroupButtonText.text = "DELETE";
    }
    
    void DeletePressed()
    {
        Debug.Log("Delete pressed  " + deleteFirstClick);
        if (!deleteFirstClick)
        {
            deleteFirstClick = true;
            cancelDeleteButton.gameObject.SetActive(true);
            deleteWorkgroupButtonText.text = "CONFIRM DELETE";
            return;
        }
        deleteFirstClick = false;
        cancelDeleteButton.gameObject.SetActive(false);

        // If no group has been set, only the dialog closes.
        if (currentUserGroup != null)
        {
            InspecRealm.instance.RemoveUserGroup(currentUserGroup);
            settingsPanel.RefreshWorkgroup();
        }
        gameObject.SetActive(false);

        deleteWorkgroupButtonText.text = "DELETE";
    }
    
    /// <summary>
    /// Resets the delete state, the owner label, the buttons and the name fields on every open or
    /// close. Opening also rebuilds the rows as a fresh list holding one blank row.
    /// </summary>
    public void OpenDialog(bool open)
    {
        CancelDelete();
        ownerNoDeleteLabel.SetActive(false);
        ShowCreateButtons(true);
        gameObject.SetActive(open);
        Util.EnableCanvasGroup(this.canvas, open);
        workgroupName.text = workgroupIdentifier.text = "";
        Debug.Log(this.canvas.alpha + " " + gameObject.activeSelf);
        if (open)
        {
            Util.DestroyChildren(workgroupUserBuildPoint);

            usersBelongingToWorkgroup = new List<CreateWorkgroupUserItem>();
            CreateUserItem();
        }
    }

    /// <summary>
    /// Each new row gets fill and delete handlers, and then every row's delete state is
    /// recalculated for the new count.
    /// </summary>
    void CreateUserItem()
    {
        var user = Instantiate(this.users, workgroupUserBuildPoint);
        user.OnFilled += CreateNextUserItemIfLastFilled;
        user.onDelete += OnItemDeleted;
        usersBelongingToWorkgroup.Add(user);

        UpdateUserItemsDeleteButtonVisibility();
    }

    private void OnItemDeleted(CreateWorkgroupUserItem item)
    {
        if (usersBelongingToWorkgroup.Contains(item))
        {
            usersBelongingToWorkgroup.Remove(item);
        }
    }

    /// <summary>
    /// Adds a row only when the last one has both names filled. With rows A and B, filling B adds
    /// C, but later edits to A add nothing.
    /// </summary>
    void CreateNextUserItemIfLastFilled()
    {
        var lastUserItem = usersBelongingToWorkgroup.LastOrDefault();
        if (lastUserItem != null && lastUserItem.filledIn)
        {
            CreateUserItem();
        }
    }
    
    /// <summary>
    /// Passes each row its index and the total count so the row can decide whether its delete
    /// button is usable.
    /// </summary>
    void UpdateUserItemsDeleteButtonVisibility()
    {
        for (var i = 0; i < usersBelongingToWorkgroup.Count; i++)
        {
            usersBelongingToWorkgroup[i].UpdateDeleteButtonVisibility(i, usersBelongingToWorkgroup.Count);
        }
    }
    
    /// <summary>
    /// In create mode an empty name does nothing and the dialog stays open. In edit mode the name
    /// field holds the group identifier, filled by Set(u), and is sent with the rebuilt user list.
    /// </summary>
    public void SaveWorkgroup()
    {
        if (creating)
        {
            if (workgroupName.text.Length > 0)
            {
                //now we remove punctuation
                var usedIdentifier = new string(workgroupName.text.Where(c => char.IsLetterOrDigit(c) || c == '_' || c == '&')
                    .ToArray());
                usedIdentifier = usedIdentifier.Replace(" ", "");

                List<UserObject> users = CreateUserListFromInput();
                InspecRealm.instance.CreateNewWorkgroup(usedIdentifier, workgroupName.text, users);
                onNewWorkgroupCreated?.Invoke();
                OpenDialog(false);
                settingsPanel.RefreshWorkgroup();
                return;
            }

            return;
        }

        List<UserObject> passUsers = CreateUserListFromInput();
        Debug.Log("Updating workgroup");
        InspecRealm.instance.UpdateWorkgroup(workgroupName.text, passUsers);
        OpenDialog(false);
        settingsPanel.RefreshUsers();
    }

    /// <summary>
    /// Rows missing a first or last name are skipped, and every kept row becomes a new UserObject
    /// rather than a reference to a stored user.
    /// </summary>
    List<UserObject> CreateUserListFromInput()
    {
        List<UserObject> passUsers = new List<UserObject>();
        foreach (var user in usersBelongingToWorkgroup)
        {
            if (user.filledIn)
            {
                UserObject passUser = new UserObject { firstName = user.firstName.text, lastName = user.lastName.text, email = user.emailAddress.text};
                passUsers.Add(passUser);
            }
        }

        return passUsers;
    }

    /// <summary>
    /// Only the delete button depends on the flag; create and cancel are always shown.
    /// </summary>
    void ShowCreateButtons(bool create)
    {
        deleteWorkgroup.gameObject.SetActive(!create);
        createWorkgroup.gameObject.SetActive(true);
        cancelCreation.gameObject.SetActive(true);
    }

    internal void Set()
    {
        ShowCreateButtons(true);
        creating = true;
        title.text = "Create New Workgroup";
        createWorkgroupText.text = "CREATE";
        OpenDialog(true);
        workgroupName.interactable = true;
        sharedAccountEmailParent.gameObject.SetActive(false);
    }

    /// <summary>
    /// OpenDialog runs first because it blanks the name field, which is then set to the identifier
    /// and locked.
    /// </summary>
    internal void Set(UserGroup u)
    {
        currentUserGroup = u;
        creating = false;
        OpenDialog(true);
        workgroupName.text = u.identifier;
        workgroupName.interactable = false;
        ShowCreateButtons(false);
        title.text = "Edit Existing Workgroup";
        createWorkgroupText.text = "MODIFY";

        // The "E&I" group itself cannot be deleted from here, and neither can any group when the
        // signed-in user is outside "E&I".
        if (u.identifier == "E&I")
        {
            ownerNoDeleteLabel.SetActive(true);
            deleteWorkgroup.gameObject.SetActive(false);
        }

        if (InspecRealm.instance.GetUser().useGroup.identifier != "E&I")
        {
            ownerNoDeleteLabel.SetActive(true);
            deleteWorkgroup.gameObject.SetActive(false);
        }

        sharedAccountEmailParent.gameObject.SetActive(u.sharedAccount != null);
        
        if (u.sharedAccount != null)
        {
            workgroupSharedEmail.text = u.sharedAccount.email;
        }

        usersBelongingToWorkgroup.Clear();
        Util.DestroyChildren(workgroupUserBuildPoint);
        
        // Existing users are shown sorted by fullName; rows made here are filled through Set and
        // get no handlers yet.
        foreach (var user in u.users.OrderBy((UserObject user) => user.fullName).ToList())
        {
            var item = Instantiate(this.users, workgroupUserBuildPoint);
            usersBelongingToWorkgroup.Add(item);
            item.Set(user);
        }

        if (u.users.Count == 0)
        {
            Debug.Log("Reset to zero");
            usersBelongingToWorkgroup = new List<CreateWorkgroupUserItem>();
        }

        // Adds the trailing blank row used for entering another user.
        CreateUserItem();

        UpdateUserItemsDeleteButtonVisibility();

        // Rows made in the loop above got no handlers there, so they are wired here.
        foreach (var user in usersBelongingToWorkgroup)
        {
            user.OnFilled += CreateNextUserItemIfLastFilled;
            user.onDelete += OnItemDeleted;
        }
    }
}

/*
 * Shows the active workgroups in one list and the active users of the selected group in another,
 * with buttons that open the create and edit dialogs. RefreshWorkgroup rebuilds the group list and
 * calls Select, which sets currentlyTargetedGroup and redraws the users through RefreshUsers. A
 * user picked in the list comes back through the static onUserObjectSelected event into
 * selectedUser, which every user refresh clears, so editing acts only on a user picked since the
 * last redraw.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The workgroup settings page: the workgroups and the users of the one selected.
/// </summary>
public class SettingsPanelWorkgroup : SubPanel
{
    /// <summary>
    /// Set at runtime through Select; while it is null the edit-workgroup and create-user buttons
    /// do nothing.
    /// </summary>
    [NonSerialized]
    public SettingsPanelWorkgroupItem currentlyTargetedGroup;

    [SerializeField]
    private Transform workgroupList, userList;

    [SerializeField]
    private SettingsPanelWorkgroupItem workgroupItem;

    [SerializeField]
    private UIUserSelectable userItem;

    [SerializeField]
    private TMP_Text selectedWorkgroup;

    [SerializeField]
    private Button createWorkgroup, editWorkgroup, createUser, editUser, quickAddUser;

    [SerializeField]
    private CreateWorkgroupDialog workgroupDialog;

    [SerializeField]
    private CreateUserDialog userDialog;

    [SerializeField]
    private CreateNewUserDialog newUserDialog;

    private UserObject selectedUser;

    void Start()
    {
        createWorkgroup.onClick.AddListener(() => workgroupDialog.Set());
        editWorkgroup.onClick.AddListener(() =>
        {
            if (currentlyTargetedGroup != null)
            {
                workgroupDialog.Set(currentlyTargetedGroup.target);
            }
        });
        createUser.onClick.AddListener(() =>
        {
            if (currentlyTargetedGroup != null)
            {
                // A user is only created while a group is targeted.
                userDialog.Set();
            }
        });
        editUser.onClick.AddListener(() =>
        {
            if (selectedUser != null)
            {
                userDialog.Set(selectedUser);
            }
        });
        quickAddUser.onClick.AddListener(() => newUserDialog.OpenDialog(true));
        // A user made through the quick-add dialog appears at once in the current group's list.
        newUserDialog.onNewUserCreated += RefreshUsers;
        UIUserSelectable.onUserObjectSelected += OnUserSelected;
        Constants.onLogin += OnLogin;
    }

    void OnDestroy()
    {
        // The static events outlive this object, so its handlers are removed before it goes.
        UIUserSelectable.onUserObjectSelected -= OnUserSelected;
        Constants.onLogin -= OnLogin;
    }

    /// <summary>
    /// Each sign-in starts on the signed-in user's own workgroup.
    /// </summary>
    void OnLogin()
    {
        // Clearing the target makes RefreshWorkgroup fall back to the signed-in user's own group.
        currentlyTargetedGroup = null;
        RefreshWorkgroup();
    }

    void OnUserSelected(UserObject user)
    {
        selectedUser = user;
    }

    /// <summary>
    /// Lists the active workgroups and keeps the chosen one, else the signed-in user's, else the
    /// first.
    /// </summary>
    public void RefreshWorkgroup()
    {
        // The identifier is read first because the lines below destroy the items and clear the
        // reference to the chosen one.
        string chosen = currentlyTargetedGroup != null ? currentlyTargetedGroup.target.identifier : InspecRealm.instance.GetUser()?.useGroup?.identifier;
        Util.DestroyChildren(workgroupList);
        currentlyTargetedGroup = null;
        SettingsPanelWorkgroupItem first = null;
        foreach (UserGroup group in InspecRealm.instance.CurrentRealm.All<UserGroup>().AsEnumerable().Where(g => g.isActive).OrderBy(g => g.workgroupName))
        {
            var item = Instantiate(workgroupItem, workgroupList);
            item.Set(group, this);
            // The first item in name order, kept as the fallback.
            first ??= item;
            if (group.identifier == chosen)
            {
                currentlyTargetedGroup = item;
            }
        }
        // If the chosen group is gone or inactive the first one is selected; with no active groups
        // Select gets null, which empties the title and the user list.
        Select(currentlyTargetedGroup ?? first);
    }

    internal void Select(SettingsPanelWorkgroupItem item)
    {
        currentlyTargetedGroup = item;
        RefreshUsers();
    }

    /// <summary>
    /// Lists the active users of the chosen workgroup.
    /// </summary>
    public void RefreshUsers()
    {
        Util.DestroyChildren(userList);
        selectedUser = null;
        selectedWorkgroup.text = currentlyTargetedGroup != null ? currentlyTargetedGroup.target.workgroupName : "";
        if (currentlyTargetedGroup == null)
        {
            return;
        }
        foreach (UserObject user in currentlyTargetedGroup.target.ActiveUsers.OrderBy(u => u.fullName))
        {
            Instantiate(userItem, userList).Set(user, newUserDialog);
        }
    }
}

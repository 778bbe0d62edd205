/*
 * Shows a small dialog that either adds a user from a first and last name or deletes an existing
 * user. Both paths call onNewUserCreated so listeners can refresh. ModifyUser switches the dialog
 * to delete mode, and OpenDialog switches it back to create mode.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CreateNewUserDialog : MonoBehaviour
{

    public delegate void NewUserCreated();

    public NewUserCreated onNewUserCreated = () => {  };

    [SerializeField] TMP_InputField firstName;
    [SerializeField] TMP_InputField lastName;
    [SerializeField] Button createUser;
    [SerializeField] Button deleteUser;
    [SerializeField] Button cancelCreation;

    private void Start()
    {
        createUser.onClick.AddListener(CreateUser);
        cancelCreation.onClick.AddListener(() => OpenDialog(false));
    }

    public void OpenDialog(bool open)
    {
        ShowCreateButtons(true);
        
        gameObject.SetActive(open);
        firstName.text = lastName.text = "";
    }
    
    public void CreateUser()
    {
        // Both names must be non-empty. Otherwise nothing happens and the dialog stays open.
        if (firstName.text.Length > 0 && lastName.text.Length > 0)
        {
            InspecRealm.instance.AddUserToGroup(firstName.text, lastName.text);

            onNewUserCreated?.Invoke();
            this.OpenDialog(false);
        }
    }

    
    public void DeleteUser(UserObject user)
    {
        InspecRealm.instance.RemoveUserFromUseGroup(user);
        gameObject.SetActive(false);
        onNewUserCreated?.Invoke();
    }

    public void ModifyUser(UserObject user)
    {
        gameObject.SetActive(true);
        // Old listeners are removed so the Delete button acts only on the user passed in this
        // call.
        deleteUser.onClick.RemoveAllListeners();
        deleteUser.onClick.AddListener(() => { DeleteUser(user); });
        ShowCreateButtons(false);
        firstName.text = user?.firstName;
        lastName.text = user?.lastName;
    }

    private void ShowCreateButtons(bool create)
    {
        createUser.gameObject.SetActive(create);
        deleteUser.gameObject.SetActive(!create);
        cancelCreation.gameObject.SetActive(true);
    }
    
    
}

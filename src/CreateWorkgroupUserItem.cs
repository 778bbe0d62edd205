/*
 * One editable user row in the workgroup dialog. It raises OnFilled whenever both name fields are
 * non-empty, and it calls onDelete before destroying itself. The dialog decides whether its delete
 * button is usable.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CreateWorkgroupUserItem : MonoBehaviour
{
    [SerializeField]
    public TMP_InputField firstName;

    [SerializeField]
    public TMP_InputField lastName;

    [SerializeField]
    public TMP_InputField emailAddress;

    [SerializeField]
    public Button deleteButton;

    private bool init;

    public event Action OnFilled;

    public delegate void DeleteItem(CreateWorkgroupUserItem item);

    public DeleteItem onDelete = (CreateWorkgroupUserItem item) => { };

    /// <summary>
    /// Email is not required; both names must contain at least one character.
    /// </summary>
    public bool filledIn
    {
        get { return firstName.text.Length > 0 && lastName.text.Length > 0; }
    }

    void Start()
    {
        deleteButton.onClick.AddListener(() => { Delete(); });

        firstName.onValueChanged.AddListener(CheckAndNotifyFilled);
        lastName.onValueChanged.AddListener(CheckAndNotifyFilled);

        // Disables delete only if UpdateDeleteButtonVisibility has not run before Start, which
        // would already have set init.
        if (!init)
        {
            deleteButton.interactable = false;
            init = true;
        }
    }

    public void Set(UserObject u)
    {
        firstName.text = u.firstName;
        lastName.text = u.lastName;
        emailAddress.text = u.email;
    }

    void Delete()
    {
        // The owner is notified before Destroy so it can drop the row from its list.
        onDelete(this);
        Destroy(gameObject);
    }

    private void CheckAndNotifyFilled(string text)
    {
        if (filledIn)
        {
            OnFilled?.Invoke();
        }
    }

    public void UpdateDeleteButtonVisibility(int itemIndex, int totalItems)
    {
        init = true;
        // Only filled rows that are not last can be deleted; with 3 rows, index 2 is never
        // deletable and indices 0 and 1 are only when filled.
        var visible = totalItems > 1 && itemIndex < totalItems - 1 && filledIn;
        deleteButton.interactable = visible;
    }
}

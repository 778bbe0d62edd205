/*
 * Shows one user as a selectable row, and keeps every row's highlight in sync through a shared
 * static event. A click raises the event with this row's user. Each subscribed row then compares
 * IDs to pick its text and backing colors.
 */
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI.ProceduralImage;

public class UIUserSelectable : MonoBehaviour , IPointerClickHandler
{
    public delegate void UserObjectSelected(UserObject user);
    /// <summary>
    /// Starts with an empty handler, so invoking it works even with no subscribers.
    /// </summary>
    public static UserObjectSelected onUserObjectSelected = (UserObject user) => { };
    public UserObject reference;
    public UnityEngine.UI.Button modify;
    [SerializeField]
    ProceduralImage backing;
    [SerializeField]
    TMP_Text title;
    [SerializeField]
    Color selectedBackingColor, nonSelectedBackingColor, selectedTextColor, nonSelectedTextColor;

    void Start()
    {
        onUserObjectSelected += OnSelect;
    }

    void OnDestroy()
    {
        // Unsubscribe so the static delegate stops reaching this destroyed row.
        onUserObjectSelected -= OnSelect;
    }

    public void OnSelect(UserObject user)
    {
        // Matches by ID, not by object, so a row still highlights when handed a different object
        // for the same user.
        OnSelect(user.ID == reference.ID);
    }
    public void OnSelect(bool selected)
    {
        title.color = selected ? selectedTextColor : nonSelectedTextColor;
        backing.color = selected ? selectedBackingColor : nonSelectedBackingColor;
    }

    internal void Set(UserObject item, CreateNewUserDialog dialog)
    {
        Debug.Log(item.fullName + item.ID);
        reference = item;
        title.text = item.fullName;
        modify.onClick.AddListener(() => {
            dialog.ModifyUser(item);
        });
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log(reference == null);
        onUserObjectSelected(reference);
    }
}

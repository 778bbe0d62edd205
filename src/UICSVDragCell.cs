using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One field on offer as a CSV column: its toggle says whether it is in use, and dragging it up
/// or down moves it that many cell heights along the column order.
/// </summary>
[RequireComponent(typeof(Toggle))]
public class UICSVDragCell : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public FileCreationCSVDataValue value;
    [SerializeField] float cellHeight = 40f;
    float dragged;

    public bool InUse
    {
        get { return GetComponent<Toggle>().isOn; }
        set { GetComponent<Toggle>().SetIsOnWithoutNotify(value); }
    }

    public void Set(FileCreationCSVDataValue v)
    {
        value = v;
        name = v.humanReadable;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        dragged = 0;
    }

    public void OnDrag(PointerEventData eventData)
    {
        dragged += eventData.delta.y;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Up the screen is earlier in the order.
        int index = transform.GetSiblingIndex() - Mathf.RoundToInt(dragged / cellHeight);
        transform.SetSiblingIndex(Mathf.Clamp(index, 0, transform.parent.childCount - 1));
    }
}

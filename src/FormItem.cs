using System;
using TMPro;
using UnityEngine;

/// <summary>
/// Base of one input of a generated form; each kind reads and writes its value in the forms it
/// supports.
/// </summary>
public abstract class FormItem : MonoBehaviour
{
    [SerializeField] private TMP_Text title;

    public abstract bool GetBoolValue();

    public abstract int GetIntValue();

    public abstract Tuple<Vector2, string> GetRangeValue();

    public abstract string GetStringValue();

    /// <summary>
    /// Shows the item's title and takes its starting value.
    /// </summary>
    public virtual void Set(FormMakeupItem item)
    {
        title.text = item.title;
        SetValue(item.value);
    }

    public abstract void SetValue(string value);

    public abstract void SetValue(Vector2 range, string rangeValue);

    public abstract void SetValue(bool value);
}

using System;
using UnityEngine;

/// <summary>
/// Base of one input of a generated form; each kind reads and writes its value in the forms it
/// supports.
/// </summary>
public abstract class FormItem : MonoBehaviour
{
    public abstract bool GetBoolValue();

    public abstract int GetIntValue();

    public abstract Tuple<Vector2, string> GetRangeValue();

    public abstract string GetStringValue();

    public virtual void Set(FormMakeupItem item)
    {
        throw new NotImplementedException();
    }

    public abstract void SetValue(string v);

    public abstract void SetValue(Vector2 range, string rangeValue);

    public abstract void SetValue(bool m);
}

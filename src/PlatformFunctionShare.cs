using System.Reflection;
using UnityEngine;

/// <summary>
/// Base of a set of UI references kept once for the desktop and once for the mobile layout.
/// </summary>
public class PlatformFunctionShare
{
    public GameObject root;
    public bool mobile;

    /// <summary>
    /// Pairs the same-named references of the two sets: b takes each reference of a that it lacks.
    /// </summary>
    public void Match(PlatformFunctionShare a, PlatformFunctionShare b)
    {
        foreach (FieldInfo field in a.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (field.DeclaringType != typeof(PlatformFunctionShare) && field.FieldType.IsSubclassOf(typeof(Object)) && field.GetValue(b) as Object == null)
            {
                field.SetValue(b, field.GetValue(a));
            }
        }
    }

    /// <summary>
    /// Shows this set only on its own platform.
    /// </summary>
    public void SetActive()
    {
        root.SetActive(mobile == Constants.mobileBuild);
    }
}

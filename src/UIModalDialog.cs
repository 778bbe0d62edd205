using System;
using UnityEngine;

/// <summary>
/// A yes/no question.
/// </summary>
public class UIModalDialog : MonoBehaviour
{
    public static void Show(string message, Action onAccept, Action onReject)
    {
        throw new NotImplementedException();
    }
}

using System;
using UnityEngine;

/// <summary>
/// A message with two choices.
/// </summary>
public class ModalPanel : MonoBehaviour
{
    public static ModalPanel instance;

    public void ShowModal(string message, string optionA, Action onOptionA, string optionB, Action onOptionB)
    {
        throw new NotImplementedException();
    }
}

/*
 * Disables the save button while any problem index is recorded.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ContextSave : ContextButton
{
    private HashSet<int> problemIndices = new HashSet<int>();

    public override void TakeParameter(int parameter)
    {
        // 9999 clears every problem, so it cannot itself be recorded. A positive value records an
        // index and a negative value clears its absolute value. Zero changes nothing but still
        // refreshes the button.
        if (parameter == 9999)
        {
            problemIndices.Clear();
            Debug.Log("All problems cleared via special parameter.");
        }
        else if (parameter > 0)
        {
            problemIndices.Add(parameter);
            Debug.Log($"Problem added: {parameter}");
        }
        else if (parameter < 0)
        {
            int indexToRemove = Mathf.Abs(parameter);
            problemIndices.Remove(indexToRemove);
            Debug.Log($"Problem resolved: {indexToRemove}");
        }

        // For example, +3, +5, -3 leaves {5} and the button disabled. Then -5 empties the set and
        // enables it. A repeated index counts once.
        button.interactable = problemIndices.Count == 0;
    }
}

/*
 * Shows how many items are attached on its context button. The count badge is hidden unless the
 * number is above zero.
 */
using UnityEngine;
using TMPro;

public class ContextAttach : ContextButton
{
    [SerializeField] private GameObject attachedItemsBase;
    [SerializeField] private TMP_Text numberOfAttachedItems;

    public override void TakeParameter(int parameter)
    {
        attachedItemsBase.SetActive(parameter > 0);
        numberOfAttachedItems.text = parameter.ToString();
    }
}

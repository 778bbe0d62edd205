/*
 * Base for each item in the context bar. OptionType is the key ContextOptions uses to find the
 * item. TakeParameter logs an error unless a subclass overrides it.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class ContextBase : SerializedMonoBehaviour
{
    public ContextOptions.ContextOption OptionType;

    public void SetActive(bool setActive)
    {
        gameObject.SetActive(setActive);
    }

    public virtual void TakeParameter(int parameter)
    {
        Debug.LogError("Parameter not implemented"); 
    }

    void Start() { }
}

using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// Base of every panel: its toolbar options, title and the hooks the panel system calls.
/// </summary>
public class UIPanel : SerializedMonoBehaviour
{
    /// <summary>
    /// A one-shot title and toolbar that replace the panel's own for the next showing.
    /// </summary>
    [Serializable]
    public class OverrideContext
    {
        public string overrideTitle;
        public List<ContextOptions.ContextOptionAvailablility> availableOptions = new List<ContextOptions.ContextOptionAvailablility>();

        public void BuildContexts()
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// A title and the object it shows on the mobile layout.
    /// </summary>
    [Serializable]
    public class MobileButton
    {
        public string title;
        public GameObject target;
    }

    public string ModalTitle;
    public List<ContextOptions.ContextOptionAvailablility> contextOptions = new List<ContextOptions.ContextOptionAvailablility>();
    public OverrideContext overrideContext;
    public GameObject popupDetail;
    public CanvasGroup canvasGroup;
    public ContextOptions controller;
    public List<MobileButton> mobilebuttons = new List<MobileButton>();

    public virtual void Start()
    {
        throw new NotImplementedException();
    }

    public virtual void Show(bool show = true)
    {
        throw new NotImplementedException();
    }

    public virtual void OnOpen()
    {
        throw new NotImplementedException();
    }

    public virtual void SendAction(ContextOptions.ContextOption option)
    {
        throw new NotImplementedException();
    }

    public virtual void ClosePanel()
    {
        throw new NotImplementedException();
    }

    public virtual void SendStringParameter(string parameter)
    {
        throw new NotImplementedException();
    }
}

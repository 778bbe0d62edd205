using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// A screen that ContextTarget shows and hides. Its canvas group makes it visible, its context
/// options fill the toolbar while it is open, and toolbar clicks arrive at SendAction.
/// </summary>
public class UIPanel : SerializedMonoBehaviour
{
    /// <summary>
    /// A one-shot title and toolbar that replace the panel's own the next time it is shown.
    /// </summary>
    [Serializable]
    public class OverrideContext
    {
        public string overrideTitle;
        public List<ContextOptions.ContextOptionAvailablility> availableOptions = new List<ContextOptions.ContextOptionAvailablility>();

        public void BuildContexts()
        {
            availableOptions ??= new List<ContextOptions.ContextOptionAvailablility>();
        }
    }

    [Serializable]
    public class MobileButton
    {
        public string title;
        public GameObject target;
    }

    public string ModalTitle;
    /// <summary>
    /// Help text for the popup; a panel without it shows no help button.
    /// </summary>
    public string popupDetail;
    public List<ContextOptions.ContextOptionAvailablility> contextOptions = new List<ContextOptions.ContextOptionAvailablility>();
    public OverrideContext overrideContext;
    public CanvasGroup canvasGroup;
    public ContextOptions controller;
    public List<MobileButton> mobilebuttons = new List<MobileButton>();

    void Awake()
    {
        ContextTarget.Register(this);
        Util.EnableCanvasGroup(canvasGroup, false);
    }

    public virtual void Start()
    {
    }

    public virtual void Show(bool show = true)
    {
        Util.EnableCanvasGroup(canvasGroup, show);
    }

    public virtual void OnOpen()
    {
    }

    /// <summary>
    /// CloseWindow closes the panel; an option that names a screen opens that screen.
    /// </summary>
    public virtual void SendAction(ContextOptions.ContextOption option)
    {
        if (option == ContextOptions.ContextOption.CloseWindow)
        {
            ClosePanel();
        }
        else
        {
            ContextTarget.OpenScreen(option);
        }
    }

    public virtual void ClosePanel()
    {
        ContextTarget.Close(this);
    }

    public virtual void SendStringParameter(string parameter)
    {
    }
}

/*
 * Runs the context bar. Items found among its children are stored by option type in
 * ContextsOptionsByBase. Each button's click is routed to contextTarget.ContextSelect with its
 * option. When a panel is set, every item is hidden, then the options the panel lists are shown
 * according to the build type. A panel's one-off override context, if present, is used once and
 * then cleared.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System;
using UnityEngine.UI;
using Sirenix.OdinInspector;

public class ContextOptions : SerializedMonoBehaviour
{
    [SerializeField] public ContextFramingWindow framingWindow;
    /// <summary>
    /// Filled by Gather, which runs on each OnValidate in the editor. Gather only adds missing
    /// keys, so items removed from the hierarchy stay until the dictionary is cleared.
    /// </summary>
    public Dictionary<ContextOption, ContextBase> ContextsOptionsByBase = new Dictionary<ContextOption, ContextBase>();

    public enum ContextOption { 
        CloseWindow, 
        DiscardChanges, 
        SaveChanges, 
        Connection, 
        CreateAccount, 
        SearchWindow, 
        SearchContext, 
        /// <summary>
        /// Unity stores serialized enums by integer value. Keeping this placeholder keeps the
        /// values of the later members unchanged.
        /// </summary>
        _defunct,
        ScanQRCode, 
        BulkFileManager, 
        SendPayload,
        LogOut,
        ShowPopupHelp,
        SettingsPanel,
        ViewPDFPanel,
        Finalize,
        Tasks,
        Search,
        User,
        EditContext,
        Home,
        Delete,
        Attach,
        Back
    };

    public ContextTarget contextTarget;
    public PopupPanel popupPanel;
    /// <summary>
    /// Remembers the delegate added to each button so OnDisable can remove that exact listener.
    /// </summary>
    private readonly Dictionary<Button, UnityAction> selectListeners = new Dictionary<Button, UnityAction>();
    /// <summary>
    /// Listeners are added each time the object is enabled and OnDisable removes them, so each
    /// button keeps one ContextSelect call across enable cycles.
    /// </summary>
    void OnEnable()
    {
        foreach (var item in ContextsOptionsByBase)
        {
            if (item.Value is ContextButton)
            {
                // Each loop pass captures its own item, so each button reports its own option.
                UnityAction select = delegate { contextTarget.ContextSelect(item.Key); };
                selectListeners[(item.Value as ContextButton).button] = select;
                (item.Value as ContextButton).button.onClick.AddListener(select);
            }
        }
    }

    void OnDisable()
    {
        foreach (var listener in selectListeners)
        {
            listener.Key.onClick.RemoveListener(listener.Value);
        }
        selectListeners.Clear();
    }

    private void OnValidate()
    {
        this.Gather();
    }

    public void Set(UIPanel p)
    {
        // An override needs a non-empty title, otherwise the panel's regular context is used.
        if (p.overrideContext != null && !string.IsNullOrEmpty(p.overrideContext.overrideTitle))
        {
            HandleOverrideContext(p);
        }
        else
        {
            HandleRegularContext(p);
        }
    }

    public void Set(List<ContextOptions.ContextOptionAvailablility> e)
    {
        UpdateContextOptions(e);
    }

    

    private void UpdateContextOptions(List<ContextOptions.ContextOptionAvailablility> options)
    {
        // Options not listed stay hidden, and listed options with no item in the dictionary are
        // skipped.
        DeactivateAllContextOptions();
        foreach (var option in options)
        {
            UpdateContextOptionAvailability(option);
        }
    }

    private void DeactivateAllContextOptions()
    {
        foreach (var option in ContextsOptionsByBase)
        {
            option.Value.gameObject.SetActive(false);
        }
    }

    private void HandleOverrideContext(UIPanel p)
    {
        Debug.Log("Calling handle override context");
        // The second argument is true when the panel has a popup detail.
        framingWindow.systemState.SetModalValue(p.overrideContext.overrideTitle, p.popupDetail != null, true);
        UpdateContextOptions(p.overrideContext.availableOptions);
        // Only this exact title puts a ScanQRPanel into photo-taking mode.
        if (p.overrideContext.overrideTitle == "ATTACH PHOTO")
        {
            if (p is ScanQRPanel spanel)
            {
                spanel.takingPhotosMode = true;
            }
        }
        // Clearing the override makes it apply once. The next Set for this panel uses its regular
        // context.
        p.overrideContext = null;
        Debug.Log("Override context absorbed");
    }

    private void HandleRegularContext(UIPanel p)
    {
        // The types are compared exactly, so subclasses of these panels are not matched. For these
        // two panels false is passed as the last argument, for all others true.
        bool isLoginOrCreateAccount = p.GetType() == typeof(LoginPanel) || p.GetType() == typeof(CreateAccountPanel);
        framingWindow.systemState.SetModalValue(p.ModalTitle, p.popupDetail != null, !isLoginOrCreateAccount);
        UpdateContextOptions(p.contextOptions);
    }

    private void UpdateContextOptionAvailability(ContextOptions.ContextOptionAvailablility item)
    {
        if (ContextsOptionsByBase.ContainsKey(item.contextOption))
        {
            ContextsOptionsByBase[item.contextOption].SetActive(item.available);
        }
    }

    private void SetContextOptionActiveAndEnabled(ContextOption option, bool isActive)
    {
        // Unlike the availability path, this throws when the option has no item.
        ContextsOptionsByBase[option].SetActive(isActive);
    }

    public void UpdateContextButtonWithCustomParameter(ContextOption option, int parameter)
    {
        // Throws if no item is registered for the option, and logs an error if the item does not
        // override TakeParameter.
        ContextsOptionsByBase[option].TakeParameter(parameter);
    }

    [System.Serializable]
    public class ContextOptionAvailablility
    {
        public enum Availability { always, desktop, mobile, not }
        public ContextOptions.ContextOption contextOption;
        public ContextOptionAvailablility.Availability availability;
        public bool available
        {
            get
            {
                // always is shown on every build, desktop only when not a mobile build, mobile
                // only on a mobile build, and not never.
                if ((!Constants.mobileBuild && availability == ContextOptionAvailablility.Availability.desktop) ||
                    (Constants.mobileBuild && availability == ContextOptionAvailablility.Availability.mobile) ||
                    availability == ContextOptionAvailablility.Availability.always)
                {
                    return true;
                }
                return false;
            }
        }
        public ContextOptionAvailablility(ContextOptions.ContextOption c)
        {
            contextOption = c;
            // New entries start as not, so the option stays hidden until availability is changed.
            availability = Availability.not;
        }
    }
}

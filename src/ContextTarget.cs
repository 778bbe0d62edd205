using System;
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// Shows one panel at a time over the ones it came from, keeps the toolbar in step with the open
/// panel and routes toolbar clicks to it. Closing a panel returns to the one below it.
/// </summary>
public class ContextTarget : SerializedMonoBehaviour
{
    public static ContextTarget instance;

    /// <summary>
    /// The screens that toolbar options open by name.
    /// </summary>
    public Dictionary<ContextOptions.ContextOption, UIPanel> screensByOption = new Dictionary<ContextOptions.ContextOption, UIPanel>();
    public UIPanel startPanel;

    private static readonly List<UIPanel> panels = new List<UIPanel>();
    private static readonly List<UIPanel> history = new List<UIPanel>();
    /// <summary>
    /// The title and toolbar that each covered panel showed, put back when it comes back.
    /// </summary>
    private static readonly Dictionary<UIPanel, UIPanel.OverrideContext> shownAs = new Dictionary<UIPanel, UIPanel.OverrideContext>();
    public static UIPanel current;

    void Awake()
    {
        instance = this;
        history.Clear();
        current = null;
    }

    void Start()
    {
        ShowPanel(startPanel);
    }

    public static void Register(UIPanel panel)
    {
        panels.RemoveAll(p => p == null);
        panels.Add(panel);
    }

    public static T GetPanel<T>() where T : UIPanel
    {
        return panels.OfType<T>().FirstOrDefault(p => p != null);
    }

    public static T ShowPanel<T>() where T : UIPanel => ShowPanel<T>(true);

    public static T ShowPanel<T>(bool closeCurrent) where T : UIPanel => ShowPanel<T>(null, closeCurrent);

    public static T ShowPanel<T>(UIPanel.OverrideContext context, bool closeCurrent) where T : UIPanel
    {
        T panel = GetPanel<T>();
        ShowPanel(panel, context, closeCurrent);
        return panel;
    }

    public static UIPanel ShowPanel(Type type) => ShowPanel(type, null);

    public static UIPanel ShowPanel(Type type, UIPanel.OverrideContext context)
    {
        UIPanel panel = panels.FirstOrDefault(p => p != null && type.IsInstanceOfType(p));
        ShowPanel(panel, context);
        return panel;
    }

    /// <summary>
    /// The panel opens on top; the one it covers is hidden unless closeCurrent is false, and it
    /// comes back when this one closes.
    /// </summary>
    public static void ShowPanel(UIPanel panel, UIPanel.OverrideContext context = null, bool closeCurrent = true)
    {
        if (context != null)
        {
            panel.overrideContext = context;
        }
        if (current != panel)
        {
            history.Remove(panel);
            if (current != null)
            {
                if (closeCurrent)
                {
                    current.Show(false);
                }
                history.Add(current);
                shownAs[current] = Shown();
            }
            current = panel;
            panel.Show(true);
        }
        panel.OnOpen();
        Constants.instance.contextOptions.Set(panel);
    }

    /// <summary>
    /// Hides the panel; when it was the open one, the panel below it is shown again as it was.
    /// </summary>
    public static void Close(UIPanel panel)
    {
        panel.Show(false);
        history.Remove(panel);
        if (current != panel)
        {
            return;
        }
        history.RemoveAll(p => p == null);
        current = history.LastOrDefault();
        if (current != null)
        {
            history.Remove(current);
            current.Show(true);
            ContextOptions options = Constants.instance.contextOptions;
            options.Set(current);
            options.framingWindow.systemState.Title = shownAs[current].overrideTitle;
            options.Set(shownAs[current].availableOptions);
        }
    }

    private static UIPanel.OverrideContext Shown()
    {
        ContextOptions options = Constants.instance.contextOptions;
        return new UIPanel.OverrideContext
        {
            overrideTitle = options.framingWindow.systemState.Title,
            availableOptions = options.ContextsOptionsByBase.Where(o => o.Value.gameObject.activeSelf).Select(o => new ContextOptions.ContextOptionAvailablility(o.Key)
            {
                availability = ContextOptions.ContextOptionAvailablility.Availability.always
            }).ToList(),
        };
    }

    /// <summary>
    /// Opens the screen that an option names; LogOut signs out first and returns to sign-in.
    /// </summary>
    public static async void OpenScreen(ContextOptions.ContextOption option)
    {
        if (!instance.screensByOption.TryGetValue(option, out UIPanel screen))
        {
            return;
        }
        if (option == ContextOptions.ContextOption.LogOut)
        {
            await InspecRealm.instance.LogOut();
            history.Clear();
            current?.Show(false);
            current = null;
        }
        ShowPanel(screen);
    }

    public void ContextSelect(ContextOptions.ContextOption option)
    {
        current?.SendAction(option);
    }

    /// <summary>
    /// Blocks or frees input to every panel, and to the toolbar with includeContextOptions.
    /// </summary>
    public static void BlockPanels(bool block, bool includeContextOptions)
    {
        Block(instance.gameObject, block);
        if (includeContextOptions)
        {
            Block(Constants.instance.contextOptions.gameObject, block);
        }
    }

    private static void Block(GameObject target, bool block)
    {
        CanvasGroup group = target.GetComponent<CanvasGroup>() ?? target.AddComponent<CanvasGroup>();
        group.interactable = group.blocksRaycasts = !block;
    }
}

using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The plant view: the tag search and the action menu of the selected instrument.
/// </summary>
public class PlantPanel : UIPanel
{
    public enum ActionMenuState { none, showSelf, showModify, showCal }

    /// <summary>
    /// Raised when the instrument view is deselected.
    /// </summary>
    public static Action ViewDeselected = () => { };

    [SerializeField] private TMP_InputField search;
    [SerializeField] private CanvasGroup results;
    [SerializeField] private Button tagPrefab;
    [SerializeField] private GameObject noResults;
    [SerializeField] private UITagSearchOvertitle overTitle;
    [SerializeField] private UIActionMenu actionMenu;

    private string site;
    private string plant;
    private ActionMenuState actionMenuState;

    public override void Start()
    {
        SystemState.OnDomainUpdated += OnDomainUpdated;
        search.onValueChanged.AddListener(Search);
    }

    public void EnableInteratabilityOfSearchMenu(bool interactable)
    {
        search.interactable = results.interactable = interactable;
    }

    public void SetActionMenuState(ActionMenuState state)
    {
        actionMenuState = state;
        actionMenu.FastSet(state);
    }

    /// <summary>
    /// Lists the plant's instruments whose tag holds the text, in any case.
    /// </summary>
    public void Search(string text)
    {
        Util.DestroyChildren(results.transform);
        var found = InspecRealm.instance.CurrentRealm.All<InstrumentObject>()
            .Where(i => i.clientIdentifier == Constants.clientIdentifier && i.siteIdentifier == site && i.plantIdentifier == plant)
            .CaseInsensitiveContains(text, "tagIdentifier").OrderBy(i => i.tagIdentifier).ToList();
        foreach (InstrumentObject instrument in found)
        {
            Button entry = Instantiate(tagPrefab, results.transform);
            entry.name = instrument.tagIdentifier;
            entry.GetComponent<TMP_Text>().text = instrument.tagIdentifier + "  " + instrument.tagDescription;
            entry.onClick.AddListener(() => Choose(instrument));
        }
        noResults.SetActive(found.Count == 0);
    }

    private void Choose(InstrumentObject instrument)
    {
        InspecRealm.instance.SelectInstrument(instrument);
        SystemState.OnDomainUpdated.Invoke(instrument.tagIdentifier, SystemState.Position.Asset);
        EnableInteratabilityOfSearchMenu(false);
        overTitle.Show(instrument.tagIdentifier);
        actionMenuState = ActionMenuState.showSelf;
        actionMenu.InstrumentQueried(instrument);
    }

    /// <summary>
    /// Back steps from the calibration or modify area to the menu, then out of the instrument,
    /// then out of the plant.
    /// </summary>
    public override void SendAction(ContextOptions.ContextOption option)
    {
        if (option != ContextOptions.ContextOption.Back)
        {
            base.SendAction(option);
        }
        else if (actionMenuState == ActionMenuState.showCal || actionMenuState == ActionMenuState.showModify)
        {
            SetActionMenuState(ActionMenuState.showSelf);
        }
        else if (SystemState.boundAsset != null)
        {
            SystemState.OnDomainUpdated.Invoke(plant, SystemState.Position.Plant);
        }
        else
        {
            ClosePanel();
        }
    }

    /// <summary>
    /// Reaching the plant level opens this plant with nothing selected; a new plant starts with
    /// an empty search.
    /// </summary>
    private void OnDomainUpdated(string identifier, SystemState.Position position)
    {
        if (position == SystemState.Position.Site)
        {
            site = identifier;
        }
        if (position != SystemState.Position.Plant)
        {
            return;
        }
        if (identifier != plant)
        {
            plant = identifier;
            search.SetTextWithoutNotify("");
        }
        SetActionMenuState(ActionMenuState.none);
        ViewDeselected.Invoke();
        ModalTitle = plant.ToUpper();
        ContextTarget.ShowPanel(this);
        Search(search.text);
    }
}

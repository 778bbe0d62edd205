using System;
using TMPro;
using UnityEngine;

/// <summary>
/// The header: the open panel's title, its help button and the navigation chrome, plus where
/// the user is in the client, site, plant and asset levels.
/// </summary>
public class SystemState : MonoBehaviour
{
    public enum Position { Open, Site, Plant, Asset, AssetInspect }

    public static Position position;
    public static InstrumentObject boundAsset;

    public static Action<string, Position> OnDomainUpdated = MoveTo;
    public static Action<Position, bool> UpdatePosition = (position, updateDomain) => { };
    public static Action<InstrumentObject> JumpToInstrumentObject = (instrument) => { };

    [SerializeField] private TMP_Text title;
    [SerializeField] private GameObject help;
    [SerializeField] private CanvasGroup navigation;

    public string Title { get => title.text; set => title.text = value; }

    /// <summary>
    /// Moves to the level of the identifier and tells the listeners of the new position. The
    /// selected instrument is bound at the asset levels and let go above them.
    /// </summary>
    private static void MoveTo(string identifier, Position newPosition)
    {
        position = newPosition;
        boundAsset = newPosition >= Position.Asset ? InspecRealm.instance.GetSelectedInstrument() : null;
        UpdatePosition.Invoke(newPosition, true);
    }

    public void SetModalValue(string modalTitle, bool hasPopup, bool showNavigation)
    {
        title.text = modalTitle;
        help.SetActive(hasPopup);
        Util.EnableCanvasGroup(navigation, showNavigation);
    }
}

using System;
using UnityEngine;

/// <summary>
/// Where the user is (client, site, plant, asset) and the header title.
/// </summary>
public class SystemState : MonoBehaviour
{
    public enum Position { Open, Site, Plant, Asset, AssetInspect }

    public static Action<string, Position> OnDomainUpdated = (identifier, position) => { };
    public static Action<Position, bool> UpdatePosition = (position, updateDomain) => { };
    public static Action<InstrumentObject> JumpToInstrumentObject = (instrument) => { };
    public static InstrumentObject boundAsset;

    public void SetModalValue(string title, bool hasPopup, bool showNavigation)
    {
        throw new NotImplementedException();
    }
}

using System;
using UnityEngine;

/// <summary>
/// A plant entry under a site; a click reports the site and the plant.
/// </summary>
public class UIPlantSelector : MonoBehaviour
{
    public void Set(string site, string plant)
    {
        throw new NotImplementedException();
    }
}

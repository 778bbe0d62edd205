using System;
using UnityEngine;

/// <summary>
/// One choice of a family of radio buttons or check boxes.
/// </summary>
public class PrintStickerRadio : MonoBehaviour
{
    /// <summary>
    /// Raised on a click of any radio.
    /// </summary>
    public static event Action<PrintStickerRadio> RadioClickEvent;

    public string familyID;
    public string Value;
    public bool Selected;

    public void Select(bool select)
    {
        throw new NotImplementedException();
    }
}

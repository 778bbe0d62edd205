using System;
using UnityEngine;

/// <summary>
/// Renders stickers and sends them to the printer.
/// </summary>
public class PrintingUtility : MonoBehaviour
{
    public static PrintingUtility instance;

    public void Print(PrintStickerData sticker)
    {
        throw new NotImplementedException();
    }
}

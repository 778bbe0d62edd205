using System;
using UnityEngine;

/// <summary>
/// A surface to draw a signature on; the strokes are read and written as an encoded image.
/// </summary>
public class SignaturePad : MonoBehaviour
{
    public bool HasSignature => throw new NotImplementedException();

    public byte[] GetSignature()
    {
        throw new NotImplementedException();
    }

    public void SetSignature(byte[] signature)
    {
        throw new NotImplementedException();
    }

    public void ClearSignature()
    {
        throw new NotImplementedException();
    }
}

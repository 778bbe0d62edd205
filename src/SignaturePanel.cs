using System;
using UnityEngine;

/// <summary>
/// Captures a drawn signature and hands it to the waiting target.
/// </summary>
public class SignaturePanel : UIPanel
{
    [SerializeField] private SignaturePad signaturePad;

    public void SetTarget(ISignable target)
    {
        throw new NotImplementedException();
    }
}

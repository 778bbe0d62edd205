using UnityEngine;

/// <summary>
/// Captures a drawn signature and hands it to the waiting target: SaveChanges signs with the
/// drawing, DiscardChanges clears the pad, CloseWindow leaves without signing.
/// </summary>
public class SignaturePanel : UIPanel
{
    [SerializeField] private SignaturePad signaturePad;

    private ISignable target;

    public void SetTarget(ISignable target)
    {
        this.target = target;
        signaturePad.ClearSignature();
    }

    /// <summary>
    /// Nothing is signed while the pad is empty. The panel closes before the target signs, so
    /// the target closes itself from the top.
    /// </summary>
    public override void SendAction(ContextOptions.ContextOption option)
    {
        if (option == ContextOptions.ContextOption.SaveChanges)
        {
            if (signaturePad.HasSignature)
            {
                byte[] signature = signaturePad.GetSignature();
                ClosePanel();
                target.OnSign(signature);
            }
        }
        else if (option == ContextOptions.ContextOption.DiscardChanges)
        {
            signaturePad.ClearSignature();
        }
        else
        {
            base.SendAction(option);
        }
    }
}

/// <summary>
/// A PDF table cell that draws a signature image; the bytes may be null when nobody signed.
/// </summary>
public class PDFColumnSignature : PDFColumn
{
    public byte[] signature;

    public PDFColumnSignature(byte[] signature, int weight) : base("", weight)
    {
        this.signature = signature;
    }
}

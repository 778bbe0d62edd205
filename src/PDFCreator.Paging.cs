/// <summary>
/// Page breaks of the document being written.
/// </summary>
public partial class PDFCreator
{
    /// <summary>
    /// True when a block of that height does not fit above the bottom margin of this page.
    /// </summary>
    public bool NeedsNewPage(double height)
    {
        return !PDFInstrumentUtility.ContentFits(this, height);
    }
}

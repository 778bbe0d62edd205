using System.IO;
using PdfSharp.Fonts;

/// <summary>
/// Gives PDFsharp the machine's DejaVu Sans for every font family the program names, bold when
/// bold is asked for.
/// </summary>
public class PDFFontResolver : IFontResolver
{
    const string Folder = "/usr/share/fonts/truetype/dejavu/";

    /// <summary>
    /// Installs the resolver unless one is already set; PDFsharp takes one only once.
    /// </summary>
    public static void Install()
    {
        if (GlobalFontSettings.FontResolver == null)
        {
            GlobalFontSettings.FontResolver = new PDFFontResolver();
        }
    }

    public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
    {
        return new FontResolverInfo(isBold ? "DejaVuSans-Bold" : "DejaVuSans");
    }

    public byte[] GetFont(string faceName)
    {
        return File.ReadAllBytes(Folder + faceName + ".ttf");
    }
}

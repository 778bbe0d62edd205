using System.IO;
using PdfSharp.Fonts;

/// <summary>
/// Gives PDFsharp the machine's fonts: every family the certificates name (Verdana, Arial...)
/// is drawn with DejaVu Sans from the system font folder.
/// </summary>
public class PDFFontResolver : IFontResolver
{
    private const string FontFolder = "/usr/share/fonts/truetype/dejavu";

    /// <summary>
    /// Sets the resolver once, before PDFsharp resolves its first font.
    /// </summary>
    public static void Install()
    {
        if (GlobalFontSettings.FontResolver == null)
        {
            GlobalFontSettings.FontResolver = new PDFFontResolver();
        }
    }

    public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
    {
        return new FontResolverInfo("DejaVuSans" + (bold && italic ? "-BoldOblique" : bold ? "-Bold" : italic ? "-Oblique" : ""));
    }

    public byte[] GetFont(string faceName)
    {
        return File.ReadAllBytes(Path.Combine(FontFolder, faceName + ".ttf"));
    }
}

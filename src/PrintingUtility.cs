/*
 * Builds a one-page PDF sticker from a PrintStickerData definition, saves it under the app's
 * persistent data folder named after the tag, and hands that file to the PDF printer. Print sizes
 * everything in points from the sticker width, and DrawQRCode fills the square it is given with
 * one black rectangle per dark module. The static instance is set in Awake, so calls through it
 * need that object to have woken first.
 */
using System.Globalization;
using System.IO;
using com.spacepuppygames.PDFSimplePrinter;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using QRCoder;
using UnityEngine;

/// <summary>
/// Renders stickers and sends them to the printer: a page as wide as the chosen sticker width
/// (mm) and half as high, with the QR code on the left, the tag and date beside it and blank
/// boxes where the logos go.
/// </summary>
public class PrintingUtility : MonoBehaviour
{
    public static PrintingUtility instance;

    [SerializeField] float defaultWidth = 50f;

    void Awake()
    {
        instance = this;
    }

    public void Print(PrintStickerData sticker)
    {
        PDFFontResolver.Install();
        BuildProjectAction.PrintDefinitionValue definition = sticker.definition;
        // An empty or unreadable width falls back to defaultWidth; the invariant culture makes
        // "50.5" parse the same on any locale.
        if (!float.TryParse(definition.stickerWidth, NumberStyles.Float, CultureInfo.InvariantCulture, out float widthMM))
        {
            widthMM = defaultWidth;
        }
        // Example: 50 mm is about 141.7 pt wide, so the page is about 70.9 pt high with a 7.1 pt
        // margin.
        double width = XUnit.FromMillimeter(widthMM).Point, height = width / 2, margin = height / 10;

        var document = new PdfDocument();
        document.Info.Title = definition.tagID;
        document.Info.Subject = definition.date;
        PdfPage page = document.AddPage();
        page.Width = XUnit.FromPoint(width);
        page.Height = XUnit.FromPoint(height);
        using (XGraphics g = XGraphics.FromPdfPage(page))
        {
            // side is the QR square, the height less the top and bottom margins; x moves past it
            // so the text sits beside the code, or at the left margin when the code is hidden.
            double x = margin, side = height - 2 * margin;
            if (definition.showQRCode)
            {
                DrawQRCode(g, definition.qrCode, margin, margin, side);
                x += side + margin;
            }
            if (definition.showDateAndTag)
            {
                g.DrawString(definition.tagID, new XFont("Arial", height / 6, XFontStyleEx.Bold), XBrushes.Black, x, margin + height / 6);
                g.DrawString(definition.date, new XFont("Arial", height / 8), XBrushes.Black, x, margin + height / 3);
            }
            // Each logo box is twice as wide as high; the first starts under the text, the second
            // is aligned to the right margin.
            double logo = side / 3;
            if (definition.showEI)
            {
                g.DrawRectangle(XPens.Gray, x, height - margin - logo, logo * 2, logo);
            }
            if (definition.showIANZ)
            {
                g.DrawRectangle(XPens.Gray, width - margin - logo * 2, height - margin - logo, logo * 2, logo);
            }
        }

        string folder = Path.Combine(Application.persistentDataPath, "Stickers");
        Directory.CreateDirectory(folder);
        // A sticker for the same tag replaces the earlier file.
        string path = Path.Combine(folder, Util.SanitizeFileName(definition.tagID) + ".pdf");
        document.Save(path);
        PDFPrinter.Print(path);
    }

    static void DrawQRCode(XGraphics g, string text, double x, double y, double side)
    {
        QRCodeData code = new QRCodeGenerator().CreateQrCode(text, QRCodeGenerator.ECCLevel.Q);
        // The module size comes from the matrix's own row count, so the whole code fills the
        // square whatever its size.
        double module = side / code.ModuleMatrix.Count;
        for (int row = 0; row < code.ModuleMatrix.Count; row++)
        {
            for (int column = 0; column < code.ModuleMatrix[row].Count; column++)
            {
                if (code.ModuleMatrix[row][column])
                {
                    g.DrawRectangle(XBrushes.Black, x + column * module, y + row * module, module, module);
                }
            }
        }
    }
}

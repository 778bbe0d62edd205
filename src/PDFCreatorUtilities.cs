using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using UnityEngine;

/// <summary>
/// Draws the blocks of a certificate on the creator's current page at yPoint and moves yPoint
/// down past them; a block that does not fit goes to a new page with the page header.
/// </summary>
public static class PDFCreatorUtilities
{
    /// <summary>
    /// The creator whose document is being drawn.
    /// </summary>
    public static PDFCreator pdf;

    public enum TableFormatType { standard, autoFitSquares, signatureGroup }

    private const string Family = "Verdana";
    private const double Margin = 30;
    private const double Pad = 3;
    private const double LineHeight = 10;
    private const double SignatureHeight = 40;
    private static readonly XPen Thin = new XPen(XColors.Gray, 0.5);
    private static readonly XBrush HeadFill = new XSolidBrush(XColor.FromArgb(220, 220, 220));
    private static readonly XBrush UnitFill = new XSolidBrush(XColor.FromArgb(240, 240, 240));

    /// <summary>
    /// True while a block is only measured: nothing moves to a new page.
    /// </summary>
    private static bool measuring;
    /// <summary>
    /// The section being drawn, repeated "(cont)" at the top of a page it runs onto.
    /// </summary>
    private static string section;

    private static XFont Font(double size, bool bold = false) => new XFont(Family, size, bold ? XFontStyleEx.Bold : XFontStyleEx.Regular);

    private static double Width(PDFCreator c) => c.page.Width.Point - 2 * Margin;

    /// <summary>
    /// The page header block; returns its height.
    /// </summary>
    public static float CreateCompass(this PDFCreator c, string tag, string date, string client, string pageLabel)
    {
        XGraphics g = c.gfx;
        double width = Width(c);
        g.DrawString(c.pdfRuntime.title ?? "", Font(12, true), XBrushes.Black, new XRect(Margin, 20, width, 16), XStringFormats.TopLeft);
        g.DrawString(pageLabel, Font(8), XBrushes.Black, new XRect(Margin, 20, width, 16), XStringFormats.TopRight);
        g.DrawString($"Tag: {tag}    Client: {client}    Date: {date}", Font(8), XBrushes.Black, new XRect(Margin, 38, width, 12), XStringFormats.TopLeft);
        g.DrawLine(XPens.Black, Margin, 54, Margin + width, 54);
        return 55;
    }

    public static void CreateSpacer(this PDFCreator c, float height)
    {
        c.yPoint += height;
    }

    public static void CreateBillboard(this PDFCreator c, string company, string client, string title, string subtitle)
    {
        Fit(c, 44);
        XGraphics g = c.gfx;
        double width = Width(c), y = c.yPoint;
        g.DrawRectangle(Thin, Margin, y, width, 44);
        g.DrawString(company, Font(16, true), XBrushes.Black, new XRect(Margin + 8, y, 80, 44), XStringFormats.CenterLeft);
        g.DrawString(title, Font(12, true), XBrushes.Black, new XRect(Margin, y + 8, width, 14), XStringFormats.TopCenter);
        g.DrawString(subtitle ?? "", Font(9), XBrushes.Black, new XRect(Margin, y + 25, width, 12), XStringFormats.TopCenter);
        g.DrawString(client ?? "", Font(9), XBrushes.Black, new XRect(Margin, y, width - 8, 44), XStringFormats.CenterRight);
        c.yPoint += 44;
    }

    /// <summary>
    /// A section title bar; continued marks the section's carry-over onto a new page.
    /// </summary>
    public static void CreateHeader(this PDFCreator c, string text, bool continued)
    {
        Fit(c, 40);
        c.gfx.DrawRectangle(XBrushes.DimGray, Margin, c.yPoint, Width(c), 16);
        c.gfx.DrawString(text + (continued ? " (cont)" : ""), Font(9, true), XBrushes.White, new XRect(Margin + Pad, c.yPoint, Width(c), 16), XStringFormats.CenterLeft);
        c.yPoint += 19;
        if (!continued)
        {
            section = text;
        }
    }

    /// <summary>
    /// The sign-off block: name, date, signature and company logo.
    /// </summary>
    public static void CalibrationConductionDetails(this PDFCreator c, string fullName, DateTimeOffset date, byte[] signature, Sprite logo)
    {
        Fit(c, 60);
        XGraphics g = c.gfx;
        double y = c.yPoint, width = Width(c);
        g.DrawString("Name: " + fullName, Font(9), XBrushes.Black, new XRect(Margin, y + 8, 200, 12), XStringFormats.TopLeft);
        g.DrawString("Date: " + date.ToLocalDate(), Font(9), XBrushes.Black, new XRect(Margin, y + 24, 200, 12), XStringFormats.TopLeft);
        g.DrawString("Signature:", Font(9), XBrushes.Black, new XRect(Margin + 210, y + 8, 60, 12), XStringFormats.TopLeft);
        DrawFitted(g, Signature(signature), Margin + 270, y, 150, 50);
        DrawFitted(g, Image(logo), Margin + width - 60, y, 60, 50);
        c.yPoint += 60;
    }

    /// <summary>
    /// Label/value pairs, columns pairs to a row; size is the least row height.
    /// </summary>
    public static void CreateColumnSet(this PDFCreator c, List<PDFColumnSet> sets, int columns, int size, bool compact = false)
    {
        double pairWidth = Width(c) / columns;
        XFont font = Font(8), bold = Font(8, true);
        for (int i = 0; i < sets.Count; i += columns)
        {
            var row = sets.Skip(i).Take(columns).Select(s => (s,
                label: Wrap(c.gfx, s.label, bold, pairWidth * s.split - 2 * Pad),
                value: Wrap(c.gfx, s.value, font, pairWidth * (1 - s.split) - 2 * Pad))).ToList();
            double height = Math.Max(size, row.Max(r => Math.Max(r.label.Count, r.value.Count)) * LineHeight + 2 * Pad);
            Fit(c, height);
            double x = Margin;
            foreach (var (set, label, value) in row)
            {
                if (!compact)
                {
                    c.gfx.DrawRectangle(Thin, x, c.yPoint, pairWidth, height);
                }
                Lines(c.gfx, label, bold, x + Pad, c.yPoint + Pad, pairWidth * set.split);
                Lines(c.gfx, value, font, x + pairWidth * set.split + Pad, c.yPoint + Pad, pairWidth * (1 - set.split));
                x += pairWidth;
            }
            c.yPoint += (float)height;
        }
    }

    public static void CreateTable(this PDFCreator c, PDFTableSet table, TableFormatType format)
    {
        Table(c, table.headerValues, table.insertValues, 0);
        Footer(c, table);
    }

    /// <summary>
    /// A calibration table with its header and unit rows.
    /// </summary>
    public static void CreateDoubleHeadedTable(this PDFCreator c, PDFTableSet table, ICalibrationDataObject calibration)
    {
        if (table == null)
        {
            return;
        }
        Table(c, table.headerValues, table.insertValues, 1);
        Footer(c, table);
    }

    /// <summary>
    /// A control valve table drawn as an as-found table followed by an as-left table.
    /// </summary>
    public static void CreateDroppedDoubleHeadedTable(this PDFCreator c, PDFTableSet table, ICalibrationDataObject calibration)
    {
        foreach (var (caption, rows) in new[] { ("As found", table.foundInsertValues), ("As left", table.leftInsertValues) })
        {
            Fit(c, 50);
            c.gfx.DrawString(caption, Font(9, true), XBrushes.Black, new XRect(Margin, c.yPoint, Width(c), 14), XStringFormats.CenterLeft);
            c.yPoint += 14;
            Table(c, table.headerValues, rows, 1);
            c.yPoint += 7;
        }
        Footer(c, table);
    }

    public static void CreateValveStrokeTimingTest(this PDFCreator c, float open, float close)
    {
        c.CreateColumnSet(new List<PDFColumnSet>
        {
            new PDFColumnSet("Stroke time to open", open + " s", 0.6f),
            new PDFColumnSet("Stroke time to close", close + " s", 0.6f),
        }, 2, 13);
    }

    public static void CreateNotesField(this PDFCreator c, string notes)
    {
        Notes(c, notes, true);
    }

    /// <summary>
    /// The notes box of a check sheet's inspection checks detail.
    /// </summary>
    public static void CreateNotesField2(this PDFCreator c, string notes)
    {
        Notes(c, notes, false);
    }

    /// <summary>
    /// Loads each attached image and draws it with its comment, adding pages as needed.
    /// </summary>
    public static IEnumerator CreateImagePartition(this PDFCreator c, IList<AttachedFileObject> files)
    {
        c.CreateHeader("Attached Images", false);
        foreach (AttachedFileObject file in files.ToList())
        {
            var holder = new AttachedFileObject.TextureHolder();
            yield return file.GetTexture(holder);
            if (holder.texture == null)
            {
                continue;
            }
            XImage image = Image(holder.texture);
            UnityEngine.Object.Destroy(holder.texture);
            double height = Math.Min(300, Width(c) * image.PixelHeight / image.PixelWidth);
            double width = height * image.PixelWidth / image.PixelHeight;
            List<string> comment = Wrap(c.gfx, file.comment, Font(8), Width(c));
            Fit(c, height + comment.Count * LineHeight + Pad);
            c.gfx.DrawImage(image, Margin, c.yPoint, width, height);
            Lines(c.gfx, comment, Font(8), Margin, c.yPoint + height + Pad, Width(c));
            c.yPoint += (float)(height + comment.Count * LineHeight + Pad + 7);
        }
    }

    /// <summary>
    /// The height a block would take, measured without drawing it.
    /// </summary>
    public static double CalculateContentHeight(this PDFCreator c, Action draw, bool includeHeader, string headerText)
    {
        PDFRuntime runtime = c.pdfRuntime;
        XGraphics real = runtime.Graphics;
        float start = c.yPoint;
        string current = section;
        var scratch = new PdfDocument();
        measuring = true;
        try
        {
            runtime.Graphics = XGraphics.FromPdfPage(scratch.AddPage());
            if (includeHeader)
            {
                c.CreateHeader(headerText, false);
            }
            draw();
            return c.yPoint - start;
        }
        finally
        {
            measuring = false;
            runtime.Graphics.Dispose();
            runtime.Graphics = real;
            c.yPoint = start;
            section = current;
        }
    }

    /// <summary>
    /// Starts a new page, with the page header, when less than minSpace is left on this one.
    /// </summary>
    public static void AutoAddPageIfNeeded(this PDFCreator c, double minSpace, bool withCompass)
    {
        Fit(c, minSpace, false);
    }

    /// <summary>
    /// True when a block of that height does not fit above the bottom margin of this page.
    /// </summary>
    public static bool NeedsNewPage(this PDFCreator c, double height) => !PDFInstrumentUtility.ContentFits(c, height);

    /// <summary>
    /// One row of a hazardous-area or loop sheet: the template text and the recorded values.
    /// </summary>
    public static void CreateColumnSetTableElement(this PDFCreator c, CheckSheetTableRow element, BuilderColumnObject value, int height, bool bordered)
    {
        var title = element as CheckSheetTableRowTitle;
        var cells = (title != null ? new[] { title.title } : new[] { (element as CheckSheetTableElement)?.description, value?.result, value?.commentInputField })
            .Select(text => new List<PDFColumn> { new PDFColumn(text) }).ToList();
        double[] widths = Widths(c, title != null ? new[] { 1 } : new[] { 6, 2, 4 });
        XFont font = Font(8, title != null);
        double rowHeight = Math.Max(height, RowHeight(c, widths, cells, font));
        Fit(c, rowHeight);
        DrawRow(c, widths, cells, font, title != null ? UnitFill : null, rowHeight, bordered);
    }

    /// <summary>
    /// A table: the header row, then unitRows rows of units, both repeated at the top of each
    /// page the table runs onto; rows without cells are skipped.
    /// </summary>
    private static void Table(PDFCreator c, List<PDFColumn> header, List<List<List<PDFColumn>>> rows, int unitRows)
    {
        double[] widths = Widths(c, header.Select(h => h.weight));
        var filled = rows.Where(r => r.Count > 0).ToList();
        var head = new List<(List<List<PDFColumn>> cells, XFont font, XBrush fill)>
        {
            (header.Select(h => new List<PDFColumn> { new PDFColumn(h.text) }).ToList(), Font(8, true), HeadFill),
        };
        head.AddRange(filled.Take(unitRows).Select(r => (r, Font(7, true), UnitFill)));
        double headHeight = head.Sum(h => RowHeight(c, widths, h.cells, h.font));
        bool first = true;
        foreach (var row in filled.Skip(unitRows).DefaultIfEmpty(null))
        {
            double height = row == null ? 0 : RowHeight(c, widths, row, Font(8));
            if (first || !Fits(c, height))
            {
                Fit(c, first ? headHeight + height : height);
                foreach (var (cells, font, fill) in head)
                {
                    DrawRow(c, widths, cells, font, fill, RowHeight(c, widths, cells, font), true);
                }
                first = false;
            }
            if (row != null)
            {
                DrawRow(c, widths, row, Font(8), null, height, true);
            }
        }
    }

    private static void Footer(PDFCreator c, PDFTableSet table)
    {
        if (table.footerValues.Count > 0)
        {
            c.CreateSpacer(4);
            c.CreateColumnSet(table.footerValues, 2, 13);
        }
    }

    private static double[] Widths(PDFCreator c, IEnumerable<int> weights)
    {
        double sum = weights.Sum();
        return weights.Select(w => Width(c) * w / sum).ToArray();
    }

    /// <summary>
    /// The columns of a row's cells, each with its left edge and width.
    /// </summary>
    private static IEnumerable<(PDFColumn p, double x, double w)> Columns(double[] widths, List<List<PDFColumn>> cells)
    {
        double x = Margin;
        for (int i = 0; i < Math.Min(cells.Count, widths.Length); i++)
        {
            double total = cells[i].Sum(p => p.weight);
            foreach (PDFColumn p in cells[i])
            {
                double w = widths[i] * p.weight / total;
                yield return (p, x, w);
                x += w;
            }
        }
    }

    /// <summary>
    /// A column's text wrapped to its width, less the room of a check box.
    /// </summary>
    private static List<string> Wrap(XGraphics g, PDFColumn p, XFont font, double w) => Wrap(g, p.text, font, w - 2 * Pad - (p is PDFColumnImage ? 10 : 0));

    private static double RowHeight(PDFCreator c, double[] widths, List<List<PDFColumn>> cells, XFont font)
    {
        double height = 14;
        foreach (var (p, x, w) in Columns(widths, cells))
        {
            height = Math.Max(height, (p is PDFColumnSignature ? SignatureHeight : Wrap(c.gfx, p, font, w).Count * LineHeight) + 2 * Pad);
        }
        return height;
    }

    private static void DrawRow(PDFCreator c, double[] widths, List<List<PDFColumn>> cells, XFont font, XBrush fill, double height, bool bordered)
    {
        XGraphics g = c.gfx;
        double y = c.yPoint;
        foreach (var (p, x, w) in Columns(widths, cells))
        {
            if (fill != null)
            {
                g.DrawRectangle(fill, x, y, w, height);
            }
            if (bordered)
            {
                g.DrawRectangle(Thin, x, y, w, height);
            }
            if (p is PDFColumnSignature s)
            {
                DrawFitted(g, Signature(s.signature), x + Pad, y + Pad, w - 2 * Pad, height - 2 * Pad);
            }
            else
            {
                List<string> lines = Wrap(g, p, font, w);
                Lines(g, lines, font, x + Pad, y + Pad, w);
                if (p is PDFColumnImage image)
                {
                    double after = lines.Max(l => l.Length == 0 ? 0 : g.MeasureString(l, font).Width + 2);
                    g.DrawRectangle(Thin, x + Pad + after, y + Pad + 1, 8, 8);
                    DrawFitted(g, Image(image.image), x + Pad + after, y + Pad + 1, 8, 8);
                }
            }
        }
        c.yPoint += (float)height;
    }

    private static void Notes(PDFCreator c, string notes, bool bordered)
    {
        XFont font = Font(8);
        List<string> lines = Wrap(c.gfx, notes, font, Width(c) - 2 * Pad);
        int next = 0;
        do
        {
            Fit(c, LineHeight + 2 * Pad);
            double top = c.yPoint, y = top + Pad;
            while (next < lines.Count && Fits(c, y + LineHeight + Pad - top))
            {
                c.gfx.DrawString(lines[next++], font, XBrushes.Black, new XRect(Margin + Pad, y, Width(c), LineHeight), XStringFormats.TopLeft);
                y += LineHeight;
            }
            double height = Math.Max(y + Pad - top, bordered && next == lines.Count ? 30 : 0);
            if (bordered)
            {
                c.gfx.DrawRectangle(Thin, Margin, top, Width(c), height);
            }
            c.yPoint = (float)(top + height);
        }
        while (next < lines.Count);
    }

    /// <summary>
    /// True while measuring or when a block of that height fits below yPoint.
    /// </summary>
    private static bool Fits(PDFCreator c, double height) => measuring || PDFInstrumentUtility.ContentFits(c, height);

    /// <summary>
    /// Moves to a new page when a block of that height does not fit below yPoint.
    /// </summary>
    private static void Fit(PDFCreator c, double height, bool carrySection = true)
    {
        if (!Fits(c, height))
        {
            NewPage(c, carrySection);
        }
    }

    /// <summary>
    /// A new page with the page header and, when asked, the section carried over.
    /// </summary>
    private static void NewPage(PDFCreator c, bool carrySection)
    {
        PDFRuntime runtime = c.pdfRuntime;
        runtime.AddPage();
        c.yPoint = 0;
        c.yPoint = c.CreateCompass(runtime.tag, runtime.date.ToLocalDate(), runtime.client, "Page " + runtime.pages.Count) + 15;
        if (carrySection && section != null)
        {
            c.CreateHeader(section, true);
        }
    }

    private static List<string> Wrap(XGraphics g, string text, XFont font, double width)
    {
        var lines = new List<string>();
        foreach (string paragraph in (text ?? "").Replace("\r", "").Split('\n'))
        {
            string line = "";
            foreach (string word in paragraph.Split(' '))
            {
                string longer = line.Length == 0 ? word : line + " " + word;
                if (line.Length > 0 && g.MeasureString(longer, font).Width > width)
                {
                    lines.Add(line);
                    line = word;
                }
                else
                {
                    line = longer;
                }
            }
            lines.Add(line);
        }
        return lines;
    }

    private static void Lines(XGraphics g, List<string> lines, XFont font, double x, double y, double width)
    {
        foreach (string line in lines)
        {
            g.DrawString(line, font, XBrushes.Black, new XRect(x, y, width, LineHeight), XStringFormats.TopLeft);
            y += LineHeight;
        }
    }

    /// <summary>
    /// The sprite's picture; a sprite without art gives its blank placeholder texture.
    /// </summary>
    private static XImage Image(Sprite sprite) => sprite == null || sprite.texture == null ? null : Image(sprite.texture);

    private static XImage Image(Texture2D texture) => XImage.FromStream(new MemoryStream(texture.EncodeToPNG()));

    private static XImage Signature(byte[] signature) => signature == null || signature.Length == 0 ? null : XImage.FromStream(new MemoryStream(signature));

    /// <summary>
    /// Draws the image as large as fits the box, keeping its proportions.
    /// </summary>
    private static void DrawFitted(XGraphics g, XImage image, double x, double y, double width, double height)
    {
        if (image == null)
        {
            return;
        }
        double scale = Math.Min(width / image.PixelWidth, height / image.PixelHeight);
        g.DrawImage(image, x, y, image.PixelWidth * scale, image.PixelHeight * scale);
    }
}

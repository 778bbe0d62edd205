using System;
using System.Collections.Generic;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

/// <summary>
/// The document being written: its pages, the graphics of the last page and what every page
/// header repeats.
/// </summary>
public class PDFRuntime
{
    public PdfDocument document;
    public List<PdfPage> pages = new List<PdfPage>();
    public XGraphics Graphics;

    private PDFCreator creator;

    public PDFRuntime(PDFCreator creator)
    {
        this.creator = creator;
    }

    /// <summary>
    /// Keeps the header data of every page and starts the first page.
    /// </summary>
    public void SetupPersistants(string tag, DateTimeOffset date, string client, string title, byte[] signature)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Appends a page and draws on it from then on.
    /// </summary>
    public PdfPage AddPage()
    {
        throw new NotImplementedException();
    }
}

using System;
using System.Collections.Generic;
using PdfSharp;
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

    public string tag;
    public DateTimeOffset date;
    public string client;
    public string title;

    public PDFRuntime(PDFCreator creator)
    {
        PDFFontResolver.Install();
        document = new PdfDocument();
    }

    /// <summary>
    /// Keeps the header data of every page and starts the first page.
    /// </summary>
    public void SetupPersistants(string tag, DateTimeOffset date, string client, string title, byte[] signature)
    {
        this.tag = tag;
        this.date = date;
        this.client = client;
        this.title = title;
        document.Info.Title = title + " " + tag;
        AddPage();
    }

    /// <summary>
    /// Appends a page and draws on it from then on.
    /// </summary>
    public PdfPage AddPage()
    {
        Graphics?.Dispose();
        PdfPage page = document.AddPage();
        page.Size = PageSize.A4;
        pages.Add(page);
        Graphics = XGraphics.FromPdfPage(page);
        return page;
    }
}

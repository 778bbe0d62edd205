using Paroxe.PdfRenderer;
using UnityEngine;

/// <summary>
/// Shows a local PDF file.
/// </summary>
public class ViewPDFPanel : UIPanel
{
    [SerializeField] private PDFViewer viewer;

    public void OpenPDF(string path)
    {
        viewer.LoadDocumentFromFile(path);
    }
}

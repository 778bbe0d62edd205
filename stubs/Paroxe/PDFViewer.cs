// Stands in for the Paroxe PDF Renderer asset: its namespace and the viewer component that
// shows a PDF file in a panel.
using UnityEngine;

namespace Paroxe.PdfRenderer
{
    public class PDFViewer : MonoBehaviour
    {
    }
}

// Stands in for the PDF Renderer viewer (Paroxe.PdfRenderer's PDFViewer): there is no renderer,
// so it opens the file with PDFsharp and shows the file's name and page count in a text child.
using System;
using System.IO;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using TMPro;
using UnityEngine;

namespace Paroxe.PdfRenderer
{
    public class PDFViewer : MonoBehaviour
    {
        [SerializeField] TMP_Text label;

        /// <summary>Opens the PDF and shows "name: n pages", or "cannot open name" (also logged as an error).</summary>
        public void LoadDocumentFromFile(string path)
        {
            if (!label)
            {
                var go = new GameObject("label");
                go.transform.SetParent(transform, false);
                label = go.AddComponent<TextMeshProUGUI>();
            }
            string name = Path.GetFileName(path);
            try
            {
                using PdfDocument document = PdfReader.Open(path, PdfDocumentOpenMode.Import);
                label.text = name + ": " + document.PageCount + (document.PageCount == 1 ? " page" : " pages");
            }
            catch (Exception e)
            {
                label.text = "cannot open " + name;
                Debug.LogError("cannot open " + path + ": " + e.Message);
            }
        }
    }
}

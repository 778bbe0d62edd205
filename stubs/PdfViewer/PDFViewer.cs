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

        /// <summary>The open document's page count (0 when none is open).</summary>
        public int PageCount { get; private set; }

        TMP_Text Label
        {
            get
            {
                if (!label)
                {
                    var go = new GameObject("label");
                    go.transform.SetParent(transform, false);
                    label = go.AddComponent<TextMeshProUGUI>();
                }
                return label;
            }
        }

        /// <summary>Opens the PDF and shows "name: n pages", or "cannot open name" (also logged as an error).</summary>
        public void LoadDocumentFromFile(string path)
        {
            string name = Path.GetFileName(path);
            try
            {
                using (PdfDocument document = PdfReader.Open(path, PdfDocumentOpenMode.Import))
                    PageCount = document.PageCount;
                Label.text = name + ": " + PageCount + (PageCount == 1 ? " page" : " pages");
            }
            catch (Exception e)
            {
                PageCount = 0;
                Label.text = "cannot open " + name;
                Debug.LogError("cannot open " + path + ": " + e.Message);
            }
        }

        /// <summary>Closes the document and clears the text.</summary>
        public void CloseDocument()
        {
            PageCount = 0;
            Label.text = "";
        }
    }
}

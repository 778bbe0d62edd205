// Stands in for the PDF Simple Printer plugin (com.spacepuppygames.PDFSimplePrinter), a printer
// device: printing a PDF copies it into the spool folder (set by the host from a setting) and
// logs what was printed.
using System.IO;
using StandIn;
using UnityEngine;

namespace com.spacepuppygames.PDFSimplePrinter
{
    public static class PDFPrinter
    {
        static string spoolFolder;

        /// <summary>Where printed files go (created when needed); by default "spool" in the data folder.</summary>
        public static string SpoolFolder
        {
            get => spoolFolder ?? Path.Combine(Application.persistentDataPath, "spool");
            set => spoolFolder = value;
        }

        /// <summary>Prints the PDF: copies it into the spool folder under a name not yet taken there and returns that path.</summary>
        public static string Print(string pdfPath)
        {
            Directory.CreateDirectory(SpoolFolder);
            string name = Path.GetFileNameWithoutExtension(pdfPath), target = Path.Combine(SpoolFolder, name + ".pdf");
            for (int n = 2; File.Exists(target); n++)
                target = Path.Combine(SpoolFolder, name + "-" + n + ".pdf");
            File.Copy(pdfPath, target);
            Debug.Log("printed: " + target);
            Commands.Say("printed: " + target);
            return target;
        }
    }
}

// Stands in for the PDF Simple Printer plugin (com.spacepuppygames.PDFSimplePrinter), a printer
// device: printing a PDF copies it into the spool folder (set by the host from a setting) and
// tells what was printed.
using System.IO;
using StandIn;

namespace com.spacepuppygames.PDFSimplePrinter
{
    public static class PDFPrinter
    {
        /// <summary>Where printed files go (created when needed).</summary>
        public static string SpoolFolder { get; set; }

        /// <summary>Prints the PDF: copies it into the spool folder under a name not yet taken there.</summary>
        public static void Print(string pdfPath)
        {
            Directory.CreateDirectory(SpoolFolder);
            string name = Path.GetFileNameWithoutExtension(pdfPath), target = Path.Combine(SpoolFolder, name + ".pdf");
            for (int n = 2; File.Exists(target); n++)
                target = Path.Combine(SpoolFolder, name + "-" + n + ".pdf");
            File.Copy(pdfPath, target);
            Commands.Say("printed: " + target);
        }
    }
}

// Stands in for the PDFSimplePrinter asset: its namespace and the printer that sends a PDF file
// to a printer device.
namespace com.spacepuppygames.PDFSimplePrinter
{
    public class PDFPrinter
    {
    }
}

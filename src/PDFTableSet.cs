using System.Collections.Generic;

/// <summary>
/// The contents of a PDF table: a header row, rows of cells (each cell a list of columns), the
/// as-found and as-left rows of a split table, and label/value pairs under it.
/// </summary>
public class PDFTableSet
{
    public List<PDFColumn> headerValues = new List<PDFColumn>();
    public List<List<List<PDFColumn>>> insertValues = new List<List<List<PDFColumn>>>();
    public List<List<List<PDFColumn>>> foundInsertValues = new List<List<List<PDFColumn>>>();
    public List<List<List<PDFColumn>>> leftInsertValues = new List<List<List<PDFColumn>>>();
    public List<PDFColumnSet> footerValues = new List<PDFColumnSet>();
}

/// <summary>
/// One cell of a PDF table; weight is its width relative to the other cells of the row.
/// </summary>
public class PDFColumn
{
    public string text;
    public int weight;

    public PDFColumn(string text, int weight)
    {
        this.text = text;
        this.weight = weight;
    }

    public PDFColumn(string text) : this(text, 1) { }
}

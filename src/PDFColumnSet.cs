using System.Collections.Generic;

/// <summary>
/// A label and its value on a PDF; split is the share of the width the label takes.
/// </summary>
public class PDFColumnSet
{
    public string label;
    public string value;
    public float split;

    public PDFColumnSet(string label, string value, float split)
    {
        this.label = label;
        this.value = value;
        this.split = split;
    }

    public PDFColumnSet(KeyValuePair<string, string> pair, float split) : this(pair.Key, pair.Value, split) { }
}

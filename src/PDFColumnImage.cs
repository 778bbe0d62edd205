using UnityEngine;

/// <summary>
/// A PDF table cell that draws an image (a check box) after its label.
/// </summary>
public class PDFColumnImage : PDFColumn
{
    public Sprite image;

    public PDFColumnImage(string text, int weight, Sprite image) : base(text, weight)
    {
        this.image = image;
    }
}

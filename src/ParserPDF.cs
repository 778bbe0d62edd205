using System;

/// <summary>
/// Reads dates out of PDF file names and text.
/// </summary>
public static class ParserPDF
{
    /// <summary>
    /// The first date found in the text.
    /// </summary>
    public static DateTime FindDateTimeInText(string text, bool dayFirst)
    {
        throw new NotImplementedException();
    }
}

using System;
using System.Linq;
using System.Text.RegularExpressions;

/// <summary>
/// Reads dates out of PDF file names and text.
/// </summary>
public static class ParserPDF
{
    /// <summary>
    /// Year first (2024-03-15, 20240315) or with the year last (15-03-2024; day first unless
    /// dayFirst is false), separated by '-', '.', '_', '/' or a space.
    /// </summary>
    static readonly Regex dates = new Regex(@"(?<!\d)(?:(?<y>(?:19|20)\d{2})(?<s>[-._/ ]?)(?<m>\d{2})\k<s>(?<d>\d{2})|(?<a>\d{1,2})(?<t>[-._/ ])(?<b>\d{1,2})\k<t>(?<y>(?:19|20)\d{2}))(?!\d)");

    /// <summary>
    /// The last date found in the text, so a path's file name wins over its folders; today when
    /// there is none.
    /// </summary>
    public static DateTime FindDateTimeInText(string text, bool dayFirst)
    {
        foreach (Match m in dates.Matches(text ?? "").Reverse())
        {
            int year = int.Parse(m.Groups["y"].Value);
            int month = int.Parse(m.Groups[m.Groups["m"].Success ? "m" : dayFirst ? "b" : "a"].Value);
            int day = int.Parse(m.Groups[m.Groups["d"].Success ? "d" : dayFirst ? "a" : "b"].Value);
            if (month >= 1 && month <= 12 && day >= 1 && day <= DateTime.DaysInMonth(year, month))
            {
                return new DateTime(year, month, day);
            }
        }
        return DateTime.Today;
    }
}

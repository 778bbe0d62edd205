using System;

namespace OSA_DataParser
{
    /// <summary>
    /// Text forms of stored values for certificates.
    /// </summary>
    public static class Globals
    {
        /// <summary>
        /// An inspection answer as text.
        /// </summary>
        public static string ToHumanReadable(this bool value)
        {
            return value ? "Yes" : "No";
        }

        /// <summary>
        /// The date the next calibration is due, months after this one, as text.
        /// </summary>
        public static string NextCalibrationDue(this DateTime date, int months)
        {
            return new DateTimeOffset(date.AddMonths(months)).ToLocalDate();
        }
    }
}

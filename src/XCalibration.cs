using UnityEngine;

namespace BelraVan.Core
{
    /// <summary>
    /// Range maths of a calibration: values from percentages and back, errors as a share of the
    /// span.
    /// </summary>
    public static class XCalibration
    {
        /// <summary>
        /// The value at a percentage of the range (x = low end, y = high end).
        /// </summary>
        public static float CalibrationValue(float percentage, Vector2 range)
        {
            return range.x + percentage / 100f * (range.y - range.x);
        }

        /// <summary>
        /// The percentage of the range that a value sits at.
        /// </summary>
        public static float CalibrationPercentage(float value, Vector2 range)
        {
            return (value - range.x) / (range.y - range.x) * 100f;
        }

        /// <summary>
        /// The error of a reading against its ideal as a percentage of the span; readings that are
        /// already percentages give their plain difference.
        /// </summary>
        public static float CalculateError(float measured, float ideal, float span, bool percentageValues)
        {
            return percentageValues ? measured - ideal : (measured - ideal) / span * 100f;
        }

        /// <summary>
        /// An output reading converted to input units.
        /// </summary>
        public static float FoundUnits(Vector2 inputSignal, float reading, float outputMin, float outputSpan)
        {
            return inputSignal.x + (reading - outputMin) / outputSpan * (inputSignal.y - inputSignal.x);
        }
    }
}

using System;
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
            throw new NotImplementedException();
        }

        /// <summary>
        /// The percentage of the range that a value sits at.
        /// </summary>
        public static float CalibrationPercentage(float value, Vector2 range)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The error of a reading against its ideal as a percentage of the span.
        /// </summary>
        public static float CalculateError(float measured, float ideal, float span, bool percentageValues)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// An output reading converted to input units.
        /// </summary>
        public static float FoundUnits(Vector2 inputSignal, float reading, float outputMin, float outputSpan)
        {
            throw new NotImplementedException();
        }
    }
}

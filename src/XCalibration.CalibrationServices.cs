using System;

namespace BelraVan.CalibrationServices
{
    /// <summary>
    /// Scores the states of a digital switch test point.
    /// </summary>
    public static class XCalibration
    {
        /// <summary>
        /// True when the local and HMI states both show what the row's simulated state expects.
        /// </summary>
        public static bool DigitalSwitchState(bool evenRow, bool local, bool hmi)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// True when the local state shows what the row's simulated state expects.
        /// </summary>
        public static bool DigitalSwitchState(bool evenRow, bool local)
        {
            throw new NotImplementedException();
        }
    }
}

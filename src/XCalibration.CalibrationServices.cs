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
            return local == Expected(evenRow) && hmi == Expected(evenRow);
        }

        /// <summary>
        /// True when the local state shows what the row's simulated state expects.
        /// </summary>
        public static bool DigitalSwitchState(bool evenRow, bool local)
        {
            return local == Expected(evenRow);
        }

        /// <summary>
        /// The first state (pressure applied, in medium) closes a normally open switch and opens a
        /// normally closed one; the second state does the opposite.
        /// </summary>
        private static bool Expected(bool evenRow)
        {
            return evenRow == (Constants.readWrite.digitalSwitchNormalState == UIAddCalibrationReadWrite.DigitalSwitchNormalState.NO);
        }
    }
}

namespace RalnoVan.DraneTo.Shared.Helpers
{
    /// <summary>
    /// Text and unit helpers shared by the screens
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// The singular word for a count of one, else the plural
        /// </summary>
        public static string Pluralize(string singular, string plural, int count)
        {
            // Zero and negative counts take the plural.
            return count == 1 ? singular : plural;
        }

        /// <summary>
        /// The RSSI in dBm of a signal quality in percent (0 % is -100 dBm, 100 % is -50 dBm)
        /// </summary>
        public static int? GetDbmValueFromPercentageValue(int? percentage)
        {
            // A null input gives null. Integer division truncates toward zero: 75 % gives 37 - 100
            // = -63 dBm, and 0 % gives -100.
            return percentage / 2 - 100;
        }
    }
}

namespace DraneTo.Mac.Helpers
{
    /// <summary>
    /// Font Awesome glyphs of the site-type choices
    /// </summary>
    public static class FontAwesomeIcon
    {
        /// <summary>
        /// House: a home site
        /// </summary>
        public const string FAHome = "\uF015";

        /// <summary>
        /// Office building: a work site
        /// </summary>
        public const string FABuilding = "\uF1AD";

        /// <summary>
        /// Compass: somewhere else
        /// </summary>
        public const string FACompass = "\uF14E";
    }
}

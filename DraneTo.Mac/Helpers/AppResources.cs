using AppKit;

namespace DraneTo.Mac.Helpers
{
    /// <summary>
    /// Fonts and asset-catalog colour names shared by the app's views
    /// </summary>
    public static class AppResources
    {
        #region Fonts

        /// <summary>
        /// Font of modal descriptions and banner texts; its family also holds the app's icon glyphs
        /// </summary>
        public static readonly NSFont Modal_Desc_Font = NSFont.FromFontName("Ralnovan Sans Text", 13);

        #endregion

        #region Colour Names

        /// <summary>
        /// Statistics chart bar of low usage
        /// </summary>
        public const string StatisticAsset_Color_Blue = "StatisticBlue";

        /// <summary>
        /// Statistics chart bar of medium usage
        /// </summary>
        public const string StatisticAsset_Color_Orange = "StatisticOrange";

        /// <summary>
        /// Statistics chart bar of high usage
        /// </summary>
        public const string StatisticAsset_Color_Red = "StatisticRed";

        #endregion
    }
}

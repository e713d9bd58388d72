namespace RalnoVan.Infrastructure.Enums
{
    /// <summary>
    /// The platform a part is made for
    /// </summary>
    public enum PlatformEnvironmentType
    {
        /// <summary>
        /// The only value, so default(PlatformEnvironmentType) is Unix.
        /// </summary>
        Unix
    }
}

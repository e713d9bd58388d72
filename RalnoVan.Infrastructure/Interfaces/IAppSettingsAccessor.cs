namespace RalnoVan.Infrastructure.Interfaces
{
    /// <summary>
    /// Reads and writes the application's settings
    /// </summary>
    public interface IAppSettingsAccessor
    {
        /// <summary>
        /// The setting's value, or the type's default when it is not set
        /// </summary>
        T ReadDefaultSetting<T>(string key);

        /// <summary>
        /// This stores the value under the key that ReadDefaultSetting takes to read it back.
        /// </summary>
        void WriteDefaultSetting<T>(string key, T value);
    }
}

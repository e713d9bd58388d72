using System.Threading.Tasks;

namespace RalnoVan.Networking.Interfaces
{
    /// <summary>
    /// Sends web calls to the cloud (its base URL is the setting CloudUrl), signed with the user's token
    /// and through the configured proxy
    /// </summary>
    public interface IWebRequester
    {
        /// <summary>
        /// GETs the path and reads the JSON answer; throws on a failed status
        /// </summary>
        Task<T> GetAsync<T>(string path);

        /// <summary>
        /// POSTs the body as JSON and reads the JSON answer; throws on a failed status
        /// </summary>
        Task<TResponse> PostAsync<TResponse>(string path, object body);

        /// <summary>
        /// DELETEs the path and reads the JSON answer. It throws on a failed status, and an empty
        /// answer gives default(TResponse).
        /// </summary>
        Task<TResponse> DeleteAsync<TResponse>(string path);

        /// <summary>
        /// Downloads the bytes at the path (for the speed test)
        /// </summary>
        Task<byte[]> GetBytesAsync(string path, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Uploads the bytes to the path (for the speed test)
        /// </summary>
        Task PostBytesAsync(string path, byte[] data, System.Threading.CancellationToken cancellationToken);
    }
}

namespace RalnoVan.Provisioning.Services
{
    /// <summary>
    /// Keeps the signed-in user's token across restarts
    /// </summary>
    public interface ITokenRepository
    {
        /// <summary>
        /// The stored token, or null when none is stored
        /// </summary>
        string ReadToken();

        /// <summary>
        /// AuthenticationService calls this only with a token that passed ToJwtToken.
        /// </summary>
        void WriteToken(string token);

        void DeleteToken();
    }
}

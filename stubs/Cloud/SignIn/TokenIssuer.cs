// Stand-in for the sign-in server's token service: HS256 JWTs, signed with a key only the server knows.
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.Linq;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text.Json;
using Microsoft.IdentityModel.Tokens;

namespace DraneTo.Cloud.Stub.SignIn
{
    /// <summary>
    /// Writes and checks the server's tokens: the user (sub, name, email) and their teams (a JSON claim "teams"), one hour each
    /// </summary>
    public class TokenIssuer
    {
        #region Constants

        public static readonly TimeSpan Lifetime = TimeSpan.FromHours(1);

        #endregion

        #region Member Variables

        private readonly SymmetricSecurityKey itsKey;

        #endregion

        #region Constructors

        private TokenIssuer(byte[] key)
        {
            itsKey = new SymmetricSecurityKey(key);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the signing key from the file, or makes one there (readable by the user only), so tokens outlive a restart
        /// </summary>
        public static TokenIssuer FromKeyFile(string path)
        {
            if (File.Exists(path))
            {
                byte[] existing = Convert.FromBase64String(File.ReadAllText(path).Trim());
                if (existing.Length >= 32)
                {
                    return new TokenIssuer(existing);
                }
            }

            byte[] key = RandomNumberGenerator.GetBytes(32);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            var options = new FileStreamOptions { Mode = FileMode.Create, Access = FileAccess.Write };
            if (!OperatingSystem.IsWindows())
            {
                options.UnixCreateMode = UnixFileMode.UserRead | UnixFileMode.UserWrite;
            }
            using (var stream = new FileStream(path, options))
            using (var writer = new StreamWriter(stream))
            {
                writer.Write(Convert.ToBase64String(key));
            }
            return new TokenIssuer(key);
        }

        public string Issue(AccountStore.Account account, string issuer, string audience)
        {
            DateTime now = DateTime.UtcNow;
            var teams = account.Teams.Select(t => new
            {
                id = t.Id,
                name = t.Name,
                offering = t.Offering,
                term = t.Term,
                expiration = t.Expiration?.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'")
            });
            var claims = new List<Claim>
            {
                new Claim(JwtRegisteredClaimNames.Sub, account.Id.ToString()),
                new Claim(JwtRegisteredClaimNames.Name, account.Name ?? string.Empty),
                new Claim(JwtRegisteredClaimNames.Email, account.Email),
                new Claim(JwtRegisteredClaimNames.Jti, Guid.NewGuid().ToString("N")),
                new Claim(JwtRegisteredClaimNames.Iat, new DateTimeOffset(now).ToUnixTimeSeconds().ToString(), ClaimValueTypes.Integer64),
                new Claim("teams", JsonSerializer.Serialize(teams), JsonClaimValueTypes.JsonArray)
            };
            var token = new JwtSecurityToken(issuer, string.IsNullOrEmpty(audience) ? null : audience, claims, now, now + Lifetime,
                new SigningCredentials(itsKey, SecurityAlgorithms.HmacSha256));
            return new JwtSecurityTokenHandler().WriteToken(token);
        }

        /// <summary>
        /// The token when this server signed it for this issuer and it has not expired; otherwise null
        /// </summary>
        public JwtSecurityToken Validate(string token, string issuer)
        {
            var parameters = new TokenValidationParameters
            {
                ValidIssuer = issuer,
                ValidateAudience = false,
                IssuerSigningKey = itsKey,
                ValidAlgorithms = new[] { SecurityAlgorithms.HmacSha256 },
                ValidateLifetime = true,
                ClockSkew = TimeSpan.Zero
            };
            try
            {
                new JwtSecurityTokenHandler().ValidateToken(token, parameters, out SecurityToken validated);
                return validated as JwtSecurityToken;
            }
            catch (Exception exception) when (exception is SecurityTokenException || exception is ArgumentException)
            {
                return null;
            }
        }

        #endregion
    }
}

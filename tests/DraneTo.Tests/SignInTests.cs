/*
 * Runs sign-in, token refresh and stored-token checks against a CloudServer started in-process by
 * the Server fixture. xUnit creates that fixture once for the class and disposes it afterwards.
 * Each test instance gets its own token file. Every AuthenticationService and UserTokenUpdater is
 * built on that one repository, so state passes between them through the stored token.
 */
using System;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.Security;
using System.Security.Claims;
using System.Threading.Tasks;
using DraneTo.Cloud.Stub;
using Microsoft.AspNetCore.Builder;
using RalnoVan.Provisioning.Mac.Services;
using RalnoVan.Provisioning.Models;
using RalnoVan.Provisioning.Services;
using Xunit;

namespace DraneTo.Tests
{
    /// <summary>
    /// Sign-in, refresh and the stored token against the stand-in server, started in-process on a free 127.0.0.1 port
    /// </summary>
    public class SignInTests : IClassFixture<SignInTests.Server>
    {
        public class Server : IDisposable
        {
            /// <summary>
            /// Temporary folder for the server's data and the token files; it is deleted with
            /// everything in it on Dispose.
            /// </summary>
            public readonly string Folder = Directory.CreateTempSubdirectory("signin").FullName;
            public readonly WebApplication App;
            public readonly string Url;

            public Server()
            {
                // Port 0 lets the operating system pick a free port, and BaseUrl then reads the
                // address actually bound.
                App = CloudServer.Start(0, true, Folder);
                Url = CloudServer.BaseUrl(App);
            }

            public void Dispose()
            {
                App.StopAsync().GetAwaiter().GetResult();
                Directory.Delete(Folder, true);
            }
        }

        private readonly Server server;
        private readonly MacPlusTokenRepository tokens;

        public SignInTests(Server server)
        {
            this.server = server;
            // The variable is set only while the repository is constructed, giving each test
            // instance a separate token file.
            Environment.SetEnvironmentVariable(MacPlusTokenRepository.TokenFileVariable, Path.Combine(server.Folder, Guid.NewGuid() + ".token"));
            tokens = new MacPlusTokenRepository();
            Environment.SetEnvironmentVariable(MacPlusTokenRepository.TokenFileVariable, null);
        }

        /// <summary>
        /// A fresh service on each call, so any state it reports comes from the shared token
        /// repository.
        /// </summary>
        private AuthenticationService<User> Service() => new AuthenticationService<User>(tokens, new AuthServer(server.Url, "test", "draneto-mac"), null);

        private static SecureString Secure(string text)
        {
            var secure = new SecureString();
            foreach (char c in text)
            {
                secure.AppendChar(c);
            }
            return secure;
        }

        [Fact]
        public async Task RefreshStoresANewToken()
        {
            await Service().SignInAsync("user@example.com", Secure("secret"));
            string first = tokens.ReadToken();

            // A refresh must succeed and replace the stored token with a different one, which a
            // new service still reads as signed in.
            Assert.True(await new UserTokenUpdater(tokens).StartAsync(true));
            Assert.NotEqual(first, tokens.ReadToken());
            Assert.True(Service().CurrentUser().ItsAuthenticatedFlag);
        }

        [Fact]
        public async Task AnExpiredStoredTokenGivesASignedOutUser()
        {
            // Issued for this server and audience, and valid only from two hours ago until one
            // hour ago, so it has already expired when written.
            var expired = new JwtSecurityToken(server.Url, "draneto-mac", new[] { new Claim("sub", "1001") },
                DateTime.UtcNow.AddHours(-2), DateTime.UtcNow.AddHours(-1));
            tokens.WriteToken(new JwtSecurityTokenHandler().WriteToken(expired));

            Assert.False(Service().CurrentUser().ItsAuthenticatedFlag);
            Assert.False(await new UserTokenUpdater(tokens).StartAsync(true));
        }
    }
}

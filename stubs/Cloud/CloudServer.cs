// Stand-in for DraneTo's outside servers (sign-in server, analytics), bound to 127.0.0.1 only.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using DraneTo.Cloud.Stub.Analytics;
using DraneTo.Cloud.Stub.SignIn;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace DraneTo.Cloud.Stub
{
    /// <summary>
    /// Starts the stand-in server: <c>dotnet run --project stubs/Cloud -- --port 5080 [--test-mode]</c>
    /// (default 5080)
    /// </summary>
    public static class CloudServer
    {
        #region Constants

        public const int DefaultPort = 5080;

        #endregion

        #region Methods

        public static int Main(string[] args)
        {
            int port = DefaultPort;
            bool testMode = false;

            string portText = null;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--port" when i + 1 < args.Length:
                        portText = args[++i];
                        break;
                    case "--test-mode":
                        testMode = true;
                        break;
                    default:
                        Console.Error.WriteLine($"Unknown argument '{args[i]}'. Use --port N, --test-mode.");
                        return 2;
                }
            }

            if (!string.IsNullOrEmpty(portText) &&
                (!int.TryParse(portText, NumberStyles.Integer, CultureInfo.InvariantCulture, out port) || port < 0 || port > 65535))
            {
                Console.Error.WriteLine($"Not a port: '{portText}'.");
                return 2;
            }

            var app = Start(port, testMode);
            Console.WriteLine($"DraneTo cloud stand-in listening on {BaseUrl(app)}{(testMode ? " (test mode)" : string.Empty)}");
            app.WaitForShutdown();
            return 0;
        }

        /// <summary>
        /// Starts the server on 127.0.0.1:<paramref name="port"/> (0: a free port, see <see cref="BaseUrl"/>) and answers it running.
        /// </summary>
        /// <param name="testMode">Allows the test-only calls (POST /test/subscription)</param>
        /// <param name="dataFolder">Holds accounts.json (when there is one; else the one beside the server is read)
        /// and the token signing key; null: the key is kept in the user's application data folder</param>
        public static WebApplication Start(int port, bool testMode, string dataFolder = null)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions
            {
                ApplicationName = typeof(CloudServer).Assembly.GetName().Name,
                ContentRootPath = AppContext.BaseDirectory
            });
            builder.WebHost.ConfigureKestrel(options => options.Listen(IPAddress.Loopback, port));
            builder.Logging.ClearProviders();
            builder.Logging.AddSimpleConsole().SetMinimumLevel(LogLevel.Warning);
            builder.Services.Configure<ConsoleLifetimeOptions>(options => options.SuppressStatusMessages = true);

            string keyFolder = dataFolder ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "DraneTo.Cloud");
            string accountsFile = dataFolder != null && File.Exists(Path.Combine(dataFolder, AccountStore.FileName))
                ? Path.Combine(dataFolder, AccountStore.FileName)
                : Path.Combine(AppContext.BaseDirectory, AccountStore.FileName);

            var app = builder.Build();
            SignInEndpoints.Map(app, AccountStore.Load(accountsFile), TokenIssuer.FromKeyFile(Path.Combine(keyFolder, "signing.key")), testMode);
            AnalyticsEndpoints.Map(app);
            Audit.AuditEndpoints.Map(app, TokenIssuer.FromKeyFile(Path.Combine(keyFolder, "signing.key")));
            Sites.SitesEndpoints.Map(app, accountsFile, TokenIssuer.FromKeyFile(Path.Combine(keyFolder, "signing.key")));
            app.MapGet("/appcast.xml", () => Microsoft.AspNetCore.Http.Results.File(Path.Combine(AppContext.BaseDirectory, "appcast.xml"), "application/xml"));

            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        /// <summary>
        /// The address the started server listens at, e.g. http://127.0.0.1:5080
        /// </summary>
        public static string BaseUrl(WebApplication app)
        {
            var addresses = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>();
            return addresses.Addresses.First().TrimEnd('/');
        }

        #endregion
    }
}

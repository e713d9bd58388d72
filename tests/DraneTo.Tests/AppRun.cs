using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Text;
using DraneTo.Cloud.Stub;
using Microsoft.AspNetCore.Builder;

namespace DraneTo.Tests
{
    /// <summary>
    /// Runs the app as the start command does (host loop, Info.plist, storyboards, MEF) with a script of
    /// commands, against its own stand-in server in test mode, with settings, token and data in a temp folder
    /// </summary>
    public sealed class AppRun : IDisposable
    {
        /// <summary>
        /// Every file the run writes goes under this folder, and Dispose deletes the whole folder.
        /// </summary>
        public readonly string Folder = Directory.CreateTempSubdirectory("app").FullName;
        public readonly string DeviceFile;
        private readonly WebApplication itsServer;
        private readonly string itsUrl;

        public string Url => itsUrl;

        public AppRun()
        {
            // Port 0 lets the system choose a free port, and BaseUrl reads back the port actually
            // bound. The true starts the server in test mode, which the test-only subscription
            // call needs.
            itsServer = CloudServer.Start(0, true, Folder);
            itsUrl = CloudServer.BaseUrl(itsServer);
            DeviceFile = Path.Combine(Folder, "device.json");
            // Each run works on its own copy of device.json, so tests that edit it never change
            // the one in the build output.
            File.Copy(Path.Combine(AppContext.BaseDirectory, "device.json"), DeviceFile);
            File.WriteAllText(Path.Combine(Folder, "defaults.json"),
                $"{{\"AuthServerUrl\":\"{itsUrl}\",\"CloudUrl\":\"{itsUrl}/\",\"UnilyticsUrl\":\"{itsUrl}/analytics\",\"ManageAccountUrl\":\"{itsUrl}/account\"}}");
        }

        /// <summary>
        /// The sleep 3 gives the sign-in time to finish before the next scripted command.
        /// </summary>
        public static string SignIn(string email, string password) =>
            $"type _emailTextField {email}\ntype _hidePasswordTextField {password}\nclick Log In\nsleep 3\n";

        /// <summary>
        /// Gives the account a paid Signifi subscription through the server's test-only call
        /// </summary>
        public void Subscribe(string email)
        {
            using var client = new HttpClient();
            // The email goes into the JSON unescaped, so it must not contain a quote or a
            // backslash. A refused call throws here instead of failing later in the app.
            client.PostAsync(itsUrl + "/test/subscription", new StringContent(
                $"{{\"email\":\"{email}\",\"offering\":\"Signifi\",\"days\":30}}", Encoding.UTF8, "application/json")).Result.EnsureSuccessStatusCode();
        }

        public string Defaults => File.ReadAllText(Path.Combine(Folder, "defaults.json"));

        /// <summary>
        /// Runs the app with the commands on standard input (quit is added) and answers what it printed;
        /// when given, between runs once the script's commands are done, and the commands in then follow
        /// </summary>
        public string Run(string script, Action between = null, string then = "")
        {
            // This relies on the app's build output sitting at the same path as the tests' output,
            // with tests/DraneTo.Tests swapped for DraneTo.Mac.
            string app = Path.Combine(AppContext.BaseDirectory.Replace(Path.Combine("tests", "DraneTo.Tests"), "DraneTo.Mac"), "DraneTo.Mac.dll");
            var start = new ProcessStartInfo("dotnet", $"\"{app}\"") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            start.Environment["DRANETO_DEFAULTS_FILE"] = Path.Combine(Folder, "defaults.json");
            start.Environment["DRANETO_TOKEN_FILE"] = Path.Combine(Folder, "token");
            start.Environment["DRANETO_DATA_DIR"] = Path.Combine(Folder, "data");
            start.Environment["DRANETO_LOGIN_ITEMS_FILE"] = Path.Combine(Folder, "login-items");
            start.Environment["DRANETO_DEVICE_FILE"] = DeviceFile;
            start.Environment["DRANETO_SUFEEDURL"] = itsUrl + "/appcast.xml";
            using var process = Process.Start(start);
            // Standard error is read and thrown away so a full error pipe cannot block the app.
            process.ErrorDataReceived += (sender, e) => { };
            process.BeginErrorReadLine();
            var output = new StringBuilder();
            process.StandardInput.Write(script);
            if (between != null)
            {
                // This is used as a marker: once the app echoes "> sleep 0", every command before
                // it has run. The echoed marker line is not added to the output.
                process.StandardInput.Write("sleep 0\n");
                for (string line; (line = process.StandardOutput.ReadLine()) != null && line != "> sleep 0";)
                {
                    output.AppendLine(line);
                }
                between();
            }
            // The quit is always sent last, with or without between. Closing input afterwards
            // means the read below ends when the app exits.
            process.StandardInput.Write(then + "quit\n");
            process.StandardInput.Close();
            output.Append(process.StandardOutput.ReadToEnd());
            // Output was already read to the end, so this wait is for exit only and is capped at
            // 60 s.
            process.WaitForExit(60000);
            return output.ToString();
        }

        public void Dispose()
        {
            // The server is stopped before the folder is deleted, because the server was started
            // on this folder.
            itsServer.StopAsync().GetAwaiter().GetResult();
            Directory.Delete(Folder, true);
        }
    }
}

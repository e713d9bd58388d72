/*
 * Stores the sign-in token as plain text in one file. Its path is fixed at construction from the
 * DRANETO_TOKEN_FILE variable, or else a default under the application data folder. One lock
 * orders reads, writes and deletes within this instance. A write goes to a temporary file, created
 * owner-only on non-Windows systems, which then replaces the token file. Writing an empty token
 * deletes the file, and reading maps a missing or blank file to null.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using RalnoVan.Provisioning.Services;

namespace RalnoVan.Provisioning.Mac.Services
{
    /// <summary>
    /// Keeps the sign-in token across restarts in a file readable by the user only (the Keychain's
    /// stand-in): <c>$DRANETO_TOKEN_FILE</c>, or <c>&lt;ApplicationData&gt;/DraneTo/token</c>
    /// </summary>
    [Export(typeof(ITokenRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MacPlusTokenRepository : ITokenRepository
    {
        #region Constants

        public const string TokenFileVariable = "DRANETO_TOKEN_FILE";

        #endregion

        #region Member Variables

        /// <summary>
        /// Guards file access within this instance only; other processes using the same file are
        /// not locked out.
        /// </summary>
        private readonly object itsLock = new object();

        #endregion

        #region Constructors

        public MacPlusTokenRepository()
        {
            string path = Environment.GetEnvironmentVariable(TokenFileVariable);
            // A blank variable counts as unset. SpecialFolderOption.Create makes the application
            // data folder exist, but the DraneTo subfolder is created only on the first write.
            ItsTokenFilePath = string.IsNullOrWhiteSpace(path)
                ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "DraneTo", "token")
                : path;
        }

        #endregion

        #region Properties

        public string ItsTokenFilePath { get; }

        #endregion

        #region ITokenRepository Implementation

        public string ReadToken()
        {
            lock (itsLock)
            {
                if (!File.Exists(ItsTokenFilePath))
                {
                    return null;
                }

                string token = File.ReadAllText(ItsTokenFilePath).Trim();
                // Surrounding whitespace is trimmed, and a file holding only whitespace reads as
                // no token.
                return token.Length == 0 ? null : token;
            }
        }

        public void WriteToken(string token)
        {
            // A null or empty token deletes the file, so a later read returns null.
            if (string.IsNullOrEmpty(token))
            {
                DeleteToken();
                return;
            }

            lock (itsLock)
            {
                // GetFullPath keeps a bare file name in the variable from yielding an empty folder
                // name, which CreateDirectory would reject.
                string folder = Path.GetDirectoryName(Path.GetFullPath(ItsTokenFilePath));
                Directory.CreateDirectory(folder);

                string temporary = ItsTokenFilePath + ".tmp";
                var options = new FileStreamOptions { Mode = FileMode.Create, Access = FileAccess.Write };
                // Setting UnixCreateMode on Windows throws, so it is set only elsewhere; it
                // applies only when the temporary file is newly created.
                if (!OperatingSystem.IsWindows())
                {
                    options.UnixCreateMode = UnixFileMode.UserRead | UnixFileMode.UserWrite;
                }
                using (var stream = new FileStream(temporary, options))
                using (var writer = new StreamWriter(stream))
                {
                    writer.Write(token);
                }
                // The token file is replaced only by a completed temporary file, so readers never
                // see a half-written token, and it takes the temporary file's permissions.
                File.Move(temporary, ItsTokenFilePath, true);
            }
        }

        public void DeleteToken()
        {
            lock (itsLock)
            {
                if (File.Exists(ItsTokenFilePath))
                {
                    File.Delete(ItsTokenFilePath);
                }
            }
        }

        #endregion
    }
}

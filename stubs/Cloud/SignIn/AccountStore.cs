// Stand-in for the sign-in server's account database: accounts.json, read once; changes stay in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace DraneTo.Cloud.Stub.SignIn
{
    /// <summary>
    /// The accounts (passwords as salted SHA-256 hashes) and their teams
    /// </summary>
    public class AccountStore
    {
        #region Constants

        public const string FileName = "accounts.json";

        #endregion

        #region Member Variables

        private readonly object itsLock = new object();
        private readonly List<Account> itsAccounts;

        #endregion

        #region Constructors

        private AccountStore(List<Account> accounts)
        {
            itsAccounts = accounts;
        }

        #endregion

        #region Methods

        public static AccountStore Load(string path)
        {
            var options = new JsonSerializerOptions(JsonSerializerDefaults.Web) { ReadCommentHandling = JsonCommentHandling.Skip };
            var file = JsonSerializer.Deserialize<AccountsFile>(File.ReadAllText(path), options);
            return new AccountStore(file?.Accounts ?? new List<Account>());
        }

        /// <summary>
        /// A copy of the account when the e-mail and password match one; otherwise null
        /// </summary>
        public Account SignIn(string email, string password)
        {
            lock (itsLock)
            {
                var account = itsAccounts.FirstOrDefault(a => string.Equals(a.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase));
                return account != null && PasswordMatches(account, password ?? string.Empty) ? account.Copy() : null;
            }
        }

        public Account Find(int id)
        {
            lock (itsLock)
            {
                return itsAccounts.FirstOrDefault(a => a.Id == id)?.Copy();
            }
        }

        /// <summary>
        /// Gives the account's team (its first when <paramref name="teamId"/> is null) a subscription for some days; null when there is no such account or team
        /// </summary>
        public Team SetSubscription(string email, long? teamId, string offering, string term, int days)
        {
            lock (itsLock)
            {
                var account = itsAccounts.FirstOrDefault(a => string.Equals(a.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase));
                var team = account?.Teams.FirstOrDefault(t => teamId == null || t.Id == teamId);
                if (team == null)
                {
                    return null;
                }
                team.Offering = offering;
                team.Term = term;
                team.Expiration = DateTime.UtcNow.AddDays(days);
                return team.Copy();
            }
        }

        private static bool PasswordMatches(Account account, string password)
        {
            byte[] salt = Convert.FromBase64String(account.Salt);
            byte[] hash = SHA256.HashData(salt.Concat(Encoding.UTF8.GetBytes(password)).ToArray());
            return CryptographicOperations.FixedTimeEquals(hash, Convert.FromHexString(account.PasswordHash));
        }

        #endregion

        #region Types

        private class AccountsFile
        {
            public List<Account> Accounts { get; set; }
        }

        public class Account
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public string Email { get; set; }
            public string Salt { get; set; }
            public string PasswordHash { get; set; }
            public List<Team> Teams { get; set; } = new List<Team>();

            public Account Copy()
            {
                var copy = (Account)MemberwiseClone();
                copy.Teams = Teams.Select(t => t.Copy()).ToList();
                return copy;
            }
        }

        public class Team
        {
            public long Id { get; set; }
            public string Name { get; set; }
            public string Offering { get; set; }
            public string Term { get; set; }
            public DateTime? Expiration { get; set; }

            public Team Copy()
            {
                return (Team)MemberwiseClone();
            }
        }

        #endregion
    }
}

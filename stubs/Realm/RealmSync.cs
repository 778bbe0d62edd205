// Stand-in for the Realm .NET sync and sign-in service (namespace Realms.Sync). There is no
// server: e-mail/password accounts are kept in "accounts.json" in the app's BaseFilePath, a synced
// realm is a local store at its configured path, and the session's waits end at once.
// accounts.json: { "currentUser": "<id or null>", "accounts": [ { "id": "<ObjectId hex>",
//   "email": "a@b.c", "passwordHash": "<SHA-256 of the password, hex>" } ] }
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Realms.Sync
{
    public class AppConfiguration
    {
        /// <summary>Where the accounts file is kept.</summary>
        public string BaseFilePath { get; set; }

        public AppConfiguration(string appId)
        {
        }
    }

    public class App
    {
        private sealed class Account
        {
            public string id;
            public string email;
            public string passwordHash;
        }

        private sealed class AccountFile
        {
            public string currentUser;
            public List<Account> accounts = new List<Account>();
        }

        private readonly string _file;

        public User CurrentUser { get; private set; }
        public EmailPasswordClient EmailPasswordAuth => new EmailPasswordClient(this);

        private App(AppConfiguration config)
        {
            _file = Path.Combine(config.BaseFilePath, "accounts.json");
            var data = Read();
            var current = data.accounts.FirstOrDefault(a => a.id == data.currentUser);
            CurrentUser = current == null ? null : new User(this, current.id, current.email);
        }

        public static App Create(AppConfiguration config) => new App(config);

        /// <summary>Signs in with e-mail and password; an unknown e-mail or a wrong password is refused.</summary>
        public async Task<User> LogInAsync(Credentials credentials)
        {
            var data = Read();
            var account = Find(data, credentials.Email);
            if (account == null || account.passwordHash != Hash(credentials.Password))
                throw new InvalidOperationException("invalid username/password");
            data.currentUser = account.id;
            Write(data);
            CurrentUser = new User(this, account.id, account.email);
            return CurrentUser;
        }

        internal void LogOut(User user)
        {
            var data = Read();
            if (data.currentUser == user.Id) data.currentUser = null;
            Write(data);
            if (CurrentUser?.Id == user.Id) CurrentUser = null;
        }

        private AccountFile Read() => File.Exists(_file) ? JsonConvert.DeserializeObject<AccountFile>(File.ReadAllText(_file)) : new AccountFile();

        private void Write(AccountFile data) => File.WriteAllText(_file, JsonConvert.SerializeObject(data, Formatting.Indented));

        private static Account Find(AccountFile data, string email) =>
            data.accounts.FirstOrDefault(a => string.Equals(a.email, email, StringComparison.OrdinalIgnoreCase));

        private static string Hash(string password) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(password ?? ""))).ToLowerInvariant();

        public readonly struct EmailPasswordClient
        {
            private readonly App _app;

            internal EmailPasswordClient(App app) => _app = app;

            /// <summary>
            /// The server's reset function belongs to the app; with no server, the stand-in's
            /// function accepts the reset (the program checks its own reset token first).
            /// </summary>
            public async Task CallResetPasswordFunctionAsync(string email, string password, params object[] functionArgs)
            {
                if (password == null || password.Length < 6 || password.Length > 128)
                    throw new InvalidOperationException("password must be between 6 and 128 characters");
                var data = _app.Read();
                (Find(data, email) ?? throw new InvalidOperationException("user not found")).passwordHash = Hash(password);
                _app.Write(data);
            }
        }
    }

    public class Credentials
    {
        internal string Email { get; private set; }
        internal string Password { get; private set; }

        public static Credentials EmailPassword(string email, string password) => new Credentials { Email = email, Password = password };
    }

    public class UserProfile
    {
        public string Email { get; internal set; }
    }

    public class User
    {
        public App App { get; }
        public string Id { get; }
        public UserProfile Profile { get; }

        internal User(App app, string id, string email)
        {
            App = app;
            Id = id;
            Profile = new UserProfile { Email = email };
        }

        public async Task LogOutAsync() => App.LogOut(this);
    }

    /// <summary>No sync server: waiting for uploads and downloads ends at once.</summary>
    public class SyncSession
    {
        public Task WaitForUploadAsync(CancellationToken? cancellationToken = null) => Task.CompletedTask;

        public Task WaitForDownloadAsync(CancellationToken? cancellationToken = null) => Task.CompletedTask;
    }

    /// <summary>A synced realm here is a local store at the given path.</summary>
    public class FlexibleSyncConfiguration : RealmConfigurationBase
    {
        public FlexibleSyncConfiguration(User user, string optionalPath) => DatabasePath = optionalPath;
    }
}

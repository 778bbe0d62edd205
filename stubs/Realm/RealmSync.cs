// Stand-in for the Realm .NET sync and sign-in service (namespaces Realms.Sync,
// Realms.Sync.Exceptions). There is no server: e-mail/password accounts are kept in
// "accounts.json" in the app's BaseFilePath, a synced realm is a local store in that folder, and
// the session's waits end at once.
// accounts.json: { "currentUser": "<id or null>", "accounts": [ { "id": "<ObjectId hex>",
//   "email": "a@b.c", "passwordHash": "<SHA-256 of the password, hex>", "resetToken": null,
//   "resetTokenId": null } ] }
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MongoDB.Bson;
using Newtonsoft.Json;
using Realms.Sync.Exceptions;

namespace Realms.Sync
{
    public class AppConfiguration
    {
        public string AppId { get; }
        /// <summary>Where the accounts file and synced realms are kept; the working directory when null.</summary>
        public string BaseFilePath { get; set; }
        public Uri BaseUri { get; set; }

        public AppConfiguration(string appId) => AppId = appId;
    }

    public class App
    {
        private sealed class Account
        {
            public string id;
            public string email;
            public string passwordHash;
            public string resetToken;
            public string resetTokenId;
        }

        private sealed class AccountFile
        {
            public string currentUser;
            public List<Account> accounts = new List<Account>();
        }

        private readonly string _file;

        public string BaseFilePath { get; }
        public User CurrentUser { get; private set; }
        public EmailPasswordClient EmailPasswordAuth => new EmailPasswordClient(this);

        private App(AppConfiguration config)
        {
            BaseFilePath = Path.GetFullPath(config.BaseFilePath ?? ".");
            _file = Path.Combine(BaseFilePath, "accounts.json");
            var data = Read();
            var current = data.accounts.FirstOrDefault(a => a.id == data.currentUser);
            CurrentUser = current == null ? null : new User(this, current.id, current.email);
        }

        public static App Create(string appId) => Create(new AppConfiguration(appId));

        public static App Create(AppConfiguration config) => new App(config);

        /// <summary>Signs in with e-mail and password; an unknown e-mail or a wrong password is refused.</summary>
        public async Task<User> LogInAsync(Credentials credentials)
        {
            var data = Read();
            var account = Find(data, credentials.Email);
            if (account == null || account.passwordHash != Hash(credentials.Password))
                throw new AppException("invalid username/password", HttpStatusCode.Unauthorized);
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

        private void Write(AccountFile data)
        {
            Directory.CreateDirectory(BaseFilePath);
            File.WriteAllText(_file, JsonConvert.SerializeObject(data, Formatting.Indented));
        }

        private static Account Find(AccountFile data, string email) =>
            data.accounts.FirstOrDefault(a => string.Equals(a.email, email, StringComparison.OrdinalIgnoreCase));

        private static string Hash(string password) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(password ?? ""))).ToLowerInvariant();

        private static void CheckPassword(string password)
        {
            if (password == null || password.Length < 6 || password.Length > 128)
                throw new AppException("password must be between 6 and 128 characters", HttpStatusCode.BadRequest);
        }

        private Account Change(string email, Action<Account> change)
        {
            var data = Read();
            var account = Find(data, email) ?? throw new AppException("user not found", HttpStatusCode.NotFound);
            change(account);
            Write(data);
            return account;
        }

        public readonly struct EmailPasswordClient
        {
            private readonly App _app;

            internal EmailPasswordClient(App app) => _app = app;

            public async Task RegisterUserAsync(string email, string password)
            {
                CheckPassword(password);
                var data = _app.Read();
                if (Find(data, email) != null) throw new AppException("name already in use", HttpStatusCode.Conflict);
                data.accounts.Add(new Account { id = ObjectId.GenerateNewId().ToString(), email = email, passwordHash = Hash(password) });
                _app.Write(data);
            }

            /// <summary>No mail service: the reset e-mail with its token and token id goes to the console.</summary>
            public async Task SendResetPasswordEmailAsync(string email)
            {
                var account = _app.Change(email, a =>
                {
                    a.resetToken = Guid.NewGuid().ToString("N");
                    a.resetTokenId = Guid.NewGuid().ToString("N");
                });
                Console.WriteLine($"[sign-in] password reset e-mail to {email}: token={account.resetToken} tokenId={account.resetTokenId}");
            }

            public async Task ResetPasswordAsync(string password, string token, string tokenId)
            {
                CheckPassword(password);
                var data = _app.Read();
                var account = data.accounts.FirstOrDefault(a => a.resetToken != null && a.resetToken == token && a.resetTokenId == tokenId)
                    ?? throw new AppException("invalid token data", HttpStatusCode.BadRequest);
                account.passwordHash = Hash(password);
                account.resetToken = account.resetTokenId = null;
                _app.Write(data);
            }

            /// <summary>
            /// The server's reset function belongs to the app; with no server, the stand-in's
            /// function accepts the reset (the program checks its own reset token first).
            /// </summary>
            public async Task CallResetPasswordFunctionAsync(string email, string password, params object[] functionArgs)
            {
                CheckPassword(password);
                _app.Change(email, a => a.passwordHash = Hash(password));
            }
        }
    }

    public class Credentials
    {
        internal string Email { get; private set; }
        internal string Password { get; private set; }

        public static Credentials EmailPassword(string email, string password) => new Credentials { Email = email, Password = password };
    }

    public enum UserState
    {
        LoggedOut,
        LoggedIn,
        Removed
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
        public UserState State { get; private set; } = UserState.LoggedIn;

        internal User(App app, string id, string email)
        {
            App = app;
            Id = id;
            Profile = new UserProfile { Email = email };
        }

        public async Task LogOutAsync()
        {
            State = UserState.LoggedOut;
            App.LogOut(this);
        }
    }

    /// <summary>No sync server: waiting for uploads and downloads ends at once.</summary>
    public class SyncSession
    {
        public Task WaitForUploadAsync(CancellationToken? cancellationToken = null) => Task.CompletedTask;

        public Task WaitForDownloadAsync(CancellationToken? cancellationToken = null) => Task.CompletedTask;
    }

    /// <summary>A synced realm here is a local store; by default "sync/&lt;name&gt;.realm" in the app's BaseFilePath.</summary>
    public abstract class SyncConfigurationBase : RealmConfigurationBase
    {
        public User User { get; }

        protected SyncConfigurationBase(User user, string name, string optionalPath)
        {
            User = user;
            DatabasePath = Path.GetFullPath(optionalPath ?? Path.Combine(user.App.BaseFilePath, "sync", name + ".realm"));
        }
    }

    public class FlexibleSyncConfiguration : SyncConfigurationBase
    {
        public FlexibleSyncConfiguration(User user, string optionalPath = null) : base(user, "flexible", optionalPath)
        {
        }
    }

    public class PartitionSyncConfiguration : SyncConfigurationBase
    {
        public object Partition { get; }

        public PartitionSyncConfiguration(string partition, User user, string optionalPath = null)
            : base(user, string.Concat((partition ?? "null").Select(c => char.IsLetterOrDigit(c) ? c : '_')), optionalPath)
        {
            Partition = partition;
        }
    }
}

namespace Realms.Sync.Exceptions
{
    public class AppException : Exception
    {
        public HttpStatusCode? StatusCode { get; }

        public AppException(string message, HttpStatusCode? statusCode) : base(message) => StatusCode = statusCode;
    }
}

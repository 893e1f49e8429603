/*
 * Exercises ZnPleskAPI end to end against stub programs. A stubs folder, found by walking up from
 * the test output, supplies a cmd.exe put first on PATH and a plesk folder set as
 * PleskBinariesPath. Each test gets a fresh PLESK_DATA temp folder, which Dispose removes. Tests
 * create users, domains and mailboxes, then check them through the API's info and exists calls or
 * by running client.exe directly. PATH, PLESK_DATA and ZnSettings.Default are process-wide and
 * every constructor rewrites them, so parallel runs are turned off for the assembly.
 */
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZnHostingManagement.Tests
{
    /// <summary>
    /// Runs ZnPleskAPI as a caller does: stubs/cmd.exe on PATH, the panel's stand-ins found through
    /// PleskBinariesPath, and a new empty PLESK_DATA folder for each test
    /// </summary>
    public class ZnPleskAPITests : IDisposable
    {
        static readonly string Stubs = FindStubs();
        /// <summary>
        /// xUnit builds one instance per test, so each test gets its own new folder.
        /// </summary>
        readonly string data = Directory.CreateTempSubdirectory("plesk-data").FullName;
        readonly ZnPleskAPI api = new ZnPleskAPI();

        public ZnPleskAPITests()
        {
            string path = Environment.GetEnvironmentVariable("PATH");
            // Every test's constructor runs this, and the prefix check keeps PATH from gaining
            // another stubs entry each time; putting stubs first makes its cmd.exe the one found.
            if (!path.StartsWith(Stubs + Path.PathSeparator))
                Environment.SetEnvironmentVariable("PATH", Stubs + Path.PathSeparator + path);
            // Set in the process environment, which programs started by the API inherit.
            Environment.SetEnvironmentVariable("PLESK_DATA", data);
            // The settings object is shared, and UtilitiesAreFoundThroughPleskBinariesPath changes
            // it, so it is reset here before every test.
            ZnSettings.Default.PleskBinariesPath = Path.Combine(Stubs, "plesk");
        }

        public void Dispose()
        {
            Directory.Delete(data, true);
        }

        static string FindStubs()
        {
            DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
            // At the file-system root Parent is null, so a missing stubs folder ends in a
            // NullReferenceException rather than a returned path.
            while (!File.Exists(Path.Combine(dir.FullName, "stubs", "cmd.exe")))
                dir = dir.Parent;
            return Path.Combine(dir.FullName, "stubs");
        }

        /// <summary>
        /// The password is derived from the login (ann gets pw-ann), which HostingUsers relies on
        /// when it passes the old password to ChangePassword.
        /// </summary>
        bool CreateUser(string login)
        {
            return api.CreateUser(login, "Ann", "Lee", "pw-" + login, "Shop", "555-0100", "555-0101", login + "@mail.test");
        }

        [Fact]
        public void HostingUsers()
        {
            Assert.True(CreateUser("ann"));
            Assert.True(CreateUser("bob"));
            Assert.True(api.ChangePassword("pw-ann", "ann", "new-pw"));
            // Reads the change back from the client.exe info output instead of through an API
            // call.
            Assert.Contains("-passwd new-pw", ZnPleskAPI.ExecuteDosCommand("client.exe -i ann", 1000));
            Assert.True(api.DisableUser("bob"));
            Assert.True(api.EnableUser("bob"));
            Assert.True(api.DeleteUser("ann"));
            Assert.True(api.DeleteUser("bob"));
            // ann was deleted above, so enabling it is refused and gives false.
            Assert.False(api.EnableUser("ann"));
        }

        [Fact]
        public void Domains()
        {
            Assert.True(CreateUser("ann"));
            Assert.True(CreateUser("bob"));
            Assert.True(api.CreatePhysicalDomain("one.test", "0.0.0.0", "ann", "pw1", "-1"));
            // UpdateDomain later replaces this quota of 100 with 200, and the info output then
            // shows -hard_quota 200.
            Assert.True(api.CreatePhysicalDomain("two.test", "0.0.0.0", "ann", "pw2", "100"));
            Assert.True(api.RenameDomain("one.test", "uno.test"));
            Assert.True(api.DomainExists("uno.test"));
            Assert.False(api.DomainExists("one.test"));
            Assert.True(api.ChangeDomainPassword("uno.test", "pw3"));
            Assert.Contains("-passwd pw3", api.DomainInfo("uno.test"));
            Assert.True(api.ChangeDomainNameAndPassword("two.test", "dos.test", "pw4"));
            Assert.Contains("-passwd pw4", api.DomainInfo("dos.test"));
            Assert.True(api.UpdateDomain("dos.test", "0.0.0.0", "bob", "pw5", "200"));
            Assert.Contains("-hard_quota 200", api.DomainInfo("dos.test"));
            Assert.True(api.ChangeDomainOwner("uno.test", "bob"));
            Assert.Contains("-owner bob", api.DomainInfo("uno.test"));
            Assert.True(api.DeleteDomain("uno.test"));
            Assert.True(api.DeleteDomain("dos.test"));
            Assert.False(api.DomainExists("uno.test"));
            Assert.False(api.DomainExists("dos.test"));
        }

        [Fact]
        public void DomainLookUp()
        {
            // No user ann is created in this test, yet domain creation is expected to succeed.
            Assert.True(api.CreatePhysicalDomain("one.test", "0.0.0.0", "ann", "pw1", "-1"));
            string info = api.DomainInfo("one.test");
            Assert.Contains("one.test", info);
            Assert.Contains("-login ann", info);
            Assert.True(api.DomainExists("one.test"));
            Assert.False(api.DomainExists("none.test"));
            // For an unknown domain DomainInfo still returns text, just without the SUCCESS
            // marker.
            Assert.DoesNotContain("SUCCESS", api.DomainInfo("none.test"));
        }

        [Fact]
        public void Mailboxes()
        {
            Assert.True(api.CreateEmail("info", "one.test", "pw1", "-1"));
            Assert.True(api.CreateEmail("sales", "one.test", "pw2", "10"));
            Assert.True(api.RenameEmail("info@one.test", "hello"));
            Assert.True(api.EmailExists("hello@one.test"));
            Assert.False(api.EmailExists("info@one.test"));
            Assert.True(api.ChangeEmailPassword("sales@one.test", "pw3"));
            Assert.Contains("-passwd pw3", api.EmailInfo("sales@one.test"));
            Assert.True(api.DeleteEmail("hello", "one.test"));
            Assert.True(api.DeleteEmail("sales", "one.test"));
            Assert.False(api.EmailExists("hello@one.test"));
            Assert.False(api.EmailExists("sales@one.test"));
        }

        [Fact]
        public void MailboxLookUp()
        {
            Assert.True(api.CreateEmail("info", "one.test", "pw1", "25"));
            string info = api.EmailInfo("info@one.test");
            Assert.Contains("info@one.test", info);
            Assert.Contains("-mbox_quota 25", info);
            Assert.True(api.EmailExists("info@one.test"));
            Assert.False(api.EmailExists("info@two.test"));
        }

        [Fact]
        public void RunningACommandLine()
        {
            // The captured output is returned as is, trailing newline included.
            Assert.Equal("hello\n", ZnPleskAPI.ExecuteDosCommand("echo hello", 1000));
        }

        [Fact]
        public void UtilitiesAreFoundThroughPleskBinariesPath()
        {
            // With the setting pointed at the empty data folder there is no utility to run, so
            // creation gives false. Restoring it makes the same call succeed, which shows the path
            // is read on each call.
            ZnSettings.Default.PleskBinariesPath = data;
            Assert.False(CreateUser("ann"));
            ZnSettings.Default.PleskBinariesPath = Path.Combine(Stubs, "plesk");
            Assert.True(CreateUser("ann"));
        }

        [Fact]
        public void RefusalsGiveFalse()
        {
            Assert.True(CreateUser("ann"));
            // A second user with the same login is refused.
            Assert.False(CreateUser("ann"));
            Assert.False(api.ChangePassword("pw", "nobody", "pw2"));
            Assert.True(api.CreatePhysicalDomain("one.test", "0.0.0.0", "ann", "pw1", "-1"));
            Assert.False(api.CreatePhysicalDomain("one.test", "0.0.0.0", "ann", "pw1", "-1"));
            Assert.False(api.RenameDomain("none.test", "new.test"));
            Assert.False(api.DeleteEmail("info", "one.test"));
        }

        [Fact]
        public void ValuesStayInsideTheirQuotes()
        {
            // The quote inside the quota does not end the argument. Info shows the whole value on
            // one -hard_quota line with the quotes dropped, and no separate -passwd owned setting.
            Assert.True(api.CreatePhysicalDomain("one.test", "0.0.0.0", "ann", "pw1", "-1\" -passwd \"owned"));
            // CR and LF are removed, so the text after them joins the password instead of becoming
            // its own -owner line.
            Assert.True(api.ChangeDomainPassword("one.test", "pw2\r\n-owner mallory"));
            string[] lines = api.DomainInfo("one.test").Split('\n');
            Assert.Contains("-hard_quota -1 -passwd owned", lines);
            Assert.Contains("-passwd pw2-owner mallory", lines);
            Assert.DoesNotContain("-owner mallory", lines);
            // A %NAME% sequence is stored literally, not replaced by the environment variable's
            // value.
            Assert.True(api.ChangeDomainPassword("one.test", "100%PATH%"));
            Assert.Contains("-passwd 100%PATH%", api.DomainInfo("one.test").Split('\n'));
        }

        [Fact]
        public void ShellThatCannotStartGivesTheErrorsMessage()
        {
            string path = Environment.GetEnvironmentVariable("PATH");
            // With only the empty data folder on PATH no cmd.exe can be found, and
            // ExecuteDosCommand is expected to return the error's message, which names cmd.exe,
            // rather than throw.
            Environment.SetEnvironmentVariable("PATH", data);
            try
            {
                Assert.Contains("cmd.exe", ZnPleskAPI.ExecuteDosCommand("echo hello", 1000));
            }
            finally
            {
                // Restored in finally, so a failed assertion does not leave later tests with a
                // broken PATH.
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }
    }
}

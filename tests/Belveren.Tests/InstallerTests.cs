/*
 * Calls the installation bridge for the shared database's site folder, the way the installer does.
 * It writes and reads Gentle.config and web.config, runs SQL scripts, adds an admin, changes the
 * root password and stores an activation key. The config tests work on temporary copies, so the
 * site's own files stay unchanged. Each entry returns a flag, and GetLastError carries the reason
 * for a false one.
 */
using System;
using System.IO;
using System.Xml;
using Belveren.Tools.InstallerHost;
using Belveren.WTO.Model;
using Belveren.WTO.Persistence;
using Belveren.WTO.Security;
using Xunit;

namespace Belveren.Tests
{
    // The installer's entries of WTO, called through the installation bridge as the native installer calls them.
    [Collection("WTO database")]
    public class InstallerTests
    {
        private readonly WtoDatabase database;
        private readonly WtoBridge bridge;

        public InstallerTests(WtoDatabase database)
        {
            this.database = database;
            bridge = new WtoBridge(database.Site);
        }

        private string Copy(string file)
        {
            // The GUID prefix keeps each copy's name apart from other copies in the temp folder.
            string copy = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "-" + file);
            File.Copy(Path.Combine(database.Site, file), copy);
            return copy;
        }

        [Fact]
        public void GentleConfigIsWrittenAndReadBack_AndABrokenOneIsRefused()
        {
            string config = Copy("Gentle.config");
            Assert.True(bridge.ConfigureGentle(config, "SQLServer", "Server=db;Database=wto"));
            string provider, connection;
            Assert.True(bridge.ReadGentle(config, out provider, out connection));
            Assert.Equal("SQLServer", provider);
            Assert.Equal("Server=db;Database=wto", connection);

            // A config with only a provider and no connection must be refused, with a structure
            // message.
            File.WriteAllText(config, "<Gentle.Framework><DefaultProvider name=\"PostgreSQL\" /></Gentle.Framework>");
            Assert.False(bridge.ReadGentle(config, out provider, out connection));
            Assert.Contains("Improper gentle config file structure", bridge.GetLastError());
        }

        [Fact]
        public void TheAuthenticationModeIsWrittenIntoWebConfig()
        {
            string webConfig = Copy("web.config");
            // false selects Windows authentication and true the built-in sign-in. The mode is
            // written into web.config and also stored as the AuthenticationMethod preference.
            Assert.True(bridge.ConfigureAuthentication(webConfig, false));
            XmlDocument document = new XmlDocument();
            document.Load(webConfig);
            Assert.Equal("Windows", ((XmlElement)document.GetElementsByTagName("authentication")[0]).GetAttribute("mode"));
            Assert.Equal("Windows", ApplicationInformationRepository.FindByPreferenceName("AuthenticationMethod").Value);

            Assert.True(bridge.ConfigureAuthentication(webConfig, true));
            document.Load(webConfig);
            XmlElement forms = (XmlElement)document.GetElementsByTagName("forms")[0];
            // With the built-in sign-in, forms authentication uses this cookie and sends users who
            // are not signed in to Login.aspx.
            Assert.Equal("WTORepCookie", forms.GetAttribute("name"));
            Assert.Equal("Login.aspx", forms.GetAttribute("loginUrl"));
            Assert.Equal("BuiltIn", ApplicationInformationRepository.FindByPreferenceName("AuthenticationMethod").Value);
        }

        [Fact]
        public void AScriptRunsInOneTransaction()
        {
            string script = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".sql");
            // A GO line splits the script in two; both rows must exist afterwards, so both parts
            // ran.
            File.WriteAllText(script, "CREATE TABLE installer_check (id integer);\nINSERT INTO installer_check VALUES (1);\nGO\nINSERT INTO installer_check VALUES (2);\n");
            Assert.True(bridge.RunScript(script, "PostgreSQL", database.ConnectionString, "Testing"));
            Assert.Equal(2, database.Count("SELECT count(*) FROM installer_check"));

            // This script fails on its second statement. The count staying at 2 shows that the
            // first insert was rolled back with it.
            File.WriteAllText(script, "INSERT INTO installer_check VALUES (3);\nINSERT INTO no_such_table VALUES (1);\n");
            Assert.False(bridge.RunScript(script, "PostgreSQL", database.ConnectionString, "Testing"));
            Assert.Contains("no_such_table", bridge.GetLastError());
            Assert.Equal(2, database.Count("SELECT count(*) FROM installer_check"));
            database.Execute("DROP TABLE installer_check");
        }

        [Fact]
        public void AnAdminIsAdded_AndTheRootPasswordChanged()
        {
            Assert.True(bridge.InsertAdminUser("installadmin"));
            Assert.NotNull(UserRepository.FindByUserName("installadmin"));

            Assert.True(bridge.ChangeRootPassword("n3wRootPass"));
            // Once the new root password is set, the old one must stop working.
            Assert.True(WTOSecurity.Authenticate("root", "n3wRootPass").IsAuthenticated);
            Assert.False(WTOSecurity.Authenticate("root", WtoDatabase.AdminPassword).IsAuthenticated);
            // The shared root password is set back before the database is rebuilt.
            Assert.True(bridge.ChangeRootPassword(WtoDatabase.AdminPassword));
            // The admin entry starts the database anew: the admin and the sample data that the other tests use are put back.
            Assert.True(bridge.InsertAdminUser("admin") && bridge.InsertSampleData(), bridge.GetLastError());
        }

        [Fact]
        public void TheActivationKeyIsStored_AndAWrongKeyIsRefused()
        {
            Assert.True(bridge.InsertActivationKey("owner@example.com", "ABCDEFG"));
            Assert.Equal("ABCDEFG", ApplicationInformation.ActivationKey.Value);
            Assert.Equal("owner@example.com", ApplicationInformation.ActivationEmail.Value);
            // Both keys are refused, the stored one included, so storing a key does not depend on
            // it passing this check.
            Assert.False(bridge.IsValidActivationKey("owner@example.com", "ABCDEFG"));
            Assert.False(bridge.IsValidActivationKey("owner@example.com", "short"));
        }

        [Fact]
        public void TheCurrentUserIsNamed()
        {
            // The bridge reports the account the process runs under.
            Assert.Equal(Environment.UserName, bridge.GetCurrentUserName());
        }
    }
}

/*
 * Builds a throwaway PostgreSQL schema that holds only a system_information row marked Typhoon,
 * and aims the connection at it with Search Path. The installer bridge's check and update are then
 * run against that schema. The update must rewrite the build to Raptor. After that, an unknown
 * build must be refused by both the check and the update, with the reason in the last error. The
 * finally block drops the schema with everything in it.
 */
using System;
using Belveren.Tools.InstallerHost;
using Xunit;

namespace Belveren.Tests
{
    // The database maintenance step of 001 (UpdateTyphoonToRaptor, the release read by WRDBVersionReader), taken by
    // DatabaseManipulator from the installer's UpdateDatabase and IsValidSourceDatabase, on a database of its own schema.
    [Collection("WTO database")]
    public class DatabaseMaintenanceTests
    {
        private readonly WtoDatabase database;

        public DatabaseMaintenanceTests(WtoDatabase database)
        {
            this.database = database;
        }

        [Fact]
        public void ATyphoonDatabaseIsBroughtToRaptor_AndAnUnknownReleaseIsRefused()
        {
            // A random suffix keeps this schema apart from the shared tables and from earlier
            // runs.
            string schema = "typhoon_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string connection = database.ConnectionString + ";Search Path=" + schema;
            database.Execute("CREATE SCHEMA " + schema + "; CREATE TABLE " + schema + ".system_information (id varchar(64) PRIMARY KEY, build_number text);"
                + " INSERT INTO " + schema + ".system_information VALUES ('1', 'Typhoon');");
            WtoBridge bridge = new WtoBridge(database.Site);
            try
            {
                Assert.True(bridge.IsValidSourceDatabase("PostgreSQL", connection));
                // GetLastError is passed as the assertion message, so a failed update shows the
                // bridge's reason.
                Assert.True(bridge.UpdateDatabase("PostgreSQL", connection, "Updating the database"), bridge.GetLastError());
                Assert.Equal(1, database.Count("SELECT count(*) FROM " + schema + ".system_information WHERE build_number = 'Raptor'"));

                database.Execute("UPDATE " + schema + ".system_information SET build_number = 'Cyclone'");
                Assert.False(bridge.IsValidSourceDatabase("PostgreSQL", connection));
                Assert.False(bridge.UpdateDatabase("PostgreSQL", connection, "Updating the database"));
                Assert.Contains("can't be updated to Raptor", bridge.GetLastError());
            }
            finally
            {
                database.Execute("DROP SCHEMA " + schema + " CASCADE");
            }
        }
    }
}

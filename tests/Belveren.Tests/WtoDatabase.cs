using Xunit;

namespace Belveren.Tests
{
    /// <summary>WTO installed on its test database by its installation code, with the admin and the sample data.</summary>
    public class WtoDatabase : InstalledSite
    {
        public const string AdminPassword = "password";

        public WtoDatabase() : base("wto", "wto_test", "017_Web/site", "011_WTOModel/Schema/WTO.sql", AdminPassword)
        {
        }
    }

    [CollectionDefinition("WTO database")]
    public class WtoDatabaseCollection : ICollectionFixture<WtoDatabase> { }
}

using Xunit;

namespace Belveren.Tests
{
    /// <summary>Resourcing installed on its test database by its installation code, with the sample data.</summary>
    public class ResourcingDatabase : InstalledSite
    {
        public ResourcingDatabase() : base("resourcing", "resourcing_test", "009_BelverenResourcing/site", "009_BelverenResourcing/Schema/Resourcing.sql", "sample")
        {
        }
    }

    [CollectionDefinition("Resourcing database")]
    public class ResourcingDatabaseCollection : ICollectionFixture<ResourcingDatabase> { }
}

using System.Collections.Generic;
using Xunit;

namespace Belveren.Tests
{
    /// <summary>Resourcing installed on its test database by its installation code, with the sample data.</summary>
    public class ResourcingDatabase : InstalledSite
    {
        /// <summary>
        /// Fields are taken from a first GET, so the login post carries the page's hidden state
        /// like a browser's.
        /// </summary>
        public ResourcingDatabase() : base("resourcing", "resourcing_test", "Belveren.Resourcing.UI/site", "Belveren.Resourcing.UI/Schema/Resourcing.sql", "sample")
        {
        }

        /// <summary>A page host on the site with the user signed in through Login.aspx, which fills the session.</summary>
        public PageHost.PageHost SignedIn(string user, string password)
        {
            PageHost.PageHost host = NewPageHost(null);
            host.PrincipalType = "Belveren.Resourcing.Util.CustomPrincipal, Belveren.Resourcing";
            Dictionary<string, string> form = host.Run("Login.aspx", null).HiddenFields();
            form["userName"] = user;
            form["password"] = password;
            // RiButton1 is an image button, clicked by posting its x and y.
            form["RiButton1.x"] = "1";
            form["RiButton1.y"] = "1";
            host.Run("Login.aspx", form);
            host.User = user;
            return host;
        }
    }

    /// <summary>
    /// All test classes in this collection share one ResourcingDatabase, and xUnit does not run
    /// them in parallel with each other.
    /// </summary>
    [CollectionDefinition("Resourcing database")]
    public class ResourcingDatabaseCollection : ICollectionFixture<ResourcingDatabase> { }
}

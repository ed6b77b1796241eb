using System.Collections.Generic;
using Belveren.Tests.PageHost;
using Xunit;

namespace Belveren.Tests
{
    /// <summary>WTO installed on its test database by its installation code, with the admin and the sample data.</summary>
    public class WtoDatabase : InstalledSite
    {
        public const string AdminPassword = "password";

        public WtoDatabase() : base("wto", "wto_test", "Belveren.WTO.UI/site", "Belveren.WTO/Schema/WTO.sql", AdminPassword)
        {
        }

        /// <summary>Signs in through Login.aspx, which fills the session as for a user of the site.</summary>
        public static PageResponse SignIn(PageHost.PageHost host, string user, string password)
        {
            // The login page is fetched first so that the post carries its hidden fields back, as
            // a browser postback would.
            Dictionary<string, string> form = host.Run("Login.aspx", null).HiddenFields();
            form["TbxUserName"] = user;
            form["TbxPassword"] = password;
            // An image button posts its click coordinates as name.x and name.y, and this is how
            // the page sees the button pressed.
            form["BtnLogin.x"] = "1";
            form["BtnLogin.y"] = "1";
            PageResponse response = host.Run("Login.aspx", form);
            host.User = user;
            return response;
        }

        /// <summary>A page host on the site with the user signed in.</summary>
        public PageHost.PageHost SignedIn(string user, string password)
        {
            PageHost.PageHost host = NewPageHost(null);
            SignIn(host, user, password);
            return host;
        }
    }

    /// <summary>
    /// xUnit builds one WtoDatabase for every class in this collection and runs those classes one
    /// at a time, so they share its data.
    /// </summary>
    [CollectionDefinition("WTO database")]
    public class WtoDatabaseCollection : ICollectionFixture<WtoDatabase> { }
}

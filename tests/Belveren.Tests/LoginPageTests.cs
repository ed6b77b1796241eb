/*
 * Signs in on Login.aspx through a fresh page host. The correct admin password answers 302 to the
 * licence key page. A wrong password answers 200 and shows the localized failure message on the
 * login page again.
 */
using Belveren.Tests.PageHost;
using Xunit;

namespace Belveren.Tests
{
    // Login.aspx: the admin that the installation made signs in; a wrong password is refused with the page's message.
    [Collection("WTO database")]
    public class LoginPageTests
    {
        private readonly WtoDatabase database;

        public LoginPageTests(WtoDatabase database)
        {
            this.database = database;
        }

        [Fact]
        public void TheAdminSignsIn_AndIsSentToTheLicencePage()
        {
            PageResponse response = WtoDatabase.SignIn(database.NewPageHost(null), "admin", WtoDatabase.AdminPassword);
            // A refused sign-in is also a normal response without a page error.
            Assert.Null(response.Error);
            Assert.Equal(302, response.Status);
            Assert.Equal("/LicenseKey.aspx", response.Location);
        }

        [Fact]
        public void AWrongPasswordIsRefused()
        {
            PageResponse response = WtoDatabase.SignIn(database.NewPageHost(null), "admin", "wrong");
            Assert.Null(response.Error);
            Assert.Equal(200, response.Status);
            Assert.Contains(new Belveren.WTO.Globalization.GlobalizationHelper().GetValidationString("AuthFailedPassword"), response.Html);
        }
    }
}

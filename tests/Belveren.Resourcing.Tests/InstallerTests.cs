/*
 * Calls the installer entries of the Resourcing site through a ResourcingBridge built on the
 * shared database's site folder. Authentication switches are made on a temporary copy of
 * web.config. The tray host configuration is written to a temporary file and read back as XML.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Xml;
using Belveren.Resourcing.Model;
using Belveren.Resourcing.Persistence;
using Belveren.Tools.InstallerHost;
using Xunit;

namespace Belveren.Tests
{
    // The installer's entries of Resourcing that the example installer host calls.
    [Collection("Resourcing database")]
    public class InstallerTests
    {
        private readonly ResourcingDatabase database;
        private readonly ResourcingBridge bridge;

        public InstallerTests(ResourcingDatabase database)
        {
            this.database = database;
            bridge = new ResourcingBridge(database.Site);
        }

        [Fact]
        public void TheCurrentUserIsMadeAdmin_UnderWindowsAuthentication_ButNotWithoutPasswordUnderBuiltIn()
        {
            // ConfigureAuthentication edits this copy, and the finally block calls it again on the
            // same copy with true.
            string webConfig = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".config");
            File.Copy(Path.Combine(database.Site, "web.config"), webConfig);
            try
            {
                // Before the switch the insert fails, and GetLastError reports the missing
                // password.
                Assert.False(bridge.Call("InsertCurrentUserAsAdmin"));
                Assert.Contains("Please enter a password.", bridge.GetLastError());
                Assert.True(bridge.Call("ConfigureAuthentication", webConfig, false));
                // GetLastError is passed as the assertion message, so a failure shows the bridge's
                // reason.
                Assert.True(bridge.Call("InsertCurrentUserAsAdmin"), bridge.GetLastError());
                Resource user = ResourceRepository.FindByUserName(Environment.UserDomainName + "\\" + Environment.UserName);
                Assert.Equal(PermissionTypeRepository.FindAll().Length, user.PermissionTypes().Length);
            }
            finally
            {
                bridge.Call("ConfigureAuthentication", webConfig, true);
            }
        }

        [Fact]
        public void TheTrayHostIsGivenTheFirstFreePort()
        {
            // Port 0 makes the system pick a free port, and that port stays taken until Stop, so
            // the bridge must skip it and return a higher one.
            TcpListener busy = new TcpListener(IPAddress.Loopback, 0);
            busy.Start();
            int taken = ((IPEndPoint)busy.LocalEndpoint).Port;
            int port;
            Assert.True(bridge.GetFirstAvailablePort(taken, out port));
            busy.Stop();
            Assert.True(port > taken);

            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".config");
            Assert.True(bridge.Call("ConfigureTrayASPHost", file, "/srv/resourcing", port));
            XmlDocument document = new XmlDocument();
            document.Load(file);
            Assert.Equal("/srv/resourcing", document.DocumentElement["ApplicationPath"].InnerText);
            Assert.Equal(port.ToString(), document.DocumentElement["Port"].InnerText);
        }
    }
}

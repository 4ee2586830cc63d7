/*
 * Checks what a click does for an in-warranty battery that needs support. With an EAS endpoint
 * reachable, the Battery posts the failure details and opens the support page. With only a support
 * app registered, it starts that app on its contact page. The first test runs a local EasServer,
 * points the program at it through Given.EasServer, and restores Given.ClosedEas when done.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using Microsoft.Win32;

using PRITEVEL.Model;
using Xunit;

namespace PRITEVEL.Tests
{
    // Support for a battery in warranty.
    public class SupportTests
    {
        [Fact]
        public void InWarrantyClickOpensTheEasPageWithTheUsersProfile()
        {
            // The profile supplies the name, email and customer ID copied into the request body.
            // The first name contains escaped quotes to check that they stay escaped in the JSON
            // that is sent.
            string profile = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Hewlett-Packard\HP Support Framework\Profile\Profile.json";
            Directory.CreateDirectory(Path.GetDirectoryName(profile));
            File.WriteAllText(profile, @"{""Credentials"":{""CustomerId"":4711},
                ""CustomerProfileObject"":{""FirstName"":""Ada \""Countess\"""",""LastName"":""Lovelace"",""EmailAddress"":""ada@example.com""}}");
            // Binding port 0 on loopback lets the system choose a free port; the listener is
            // stopped at once so the EasServer can take that port for its prefix.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string prefix = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/eas/";
            free.Stop();
            EasServer.EasServer eas = new EasServer.EasServer(prefix);
            Given.EasServer(prefix);
            try
            {
                csSettings settings = Given.Settings(Given.Result(0x41, 0, 1));
                string failureId = "1537-" + settings.WarrantyStartDate.ToString("yyyyMMdd");
                // A build in advanced mode sends nothing to the server.
                Given.Build(settings, 1, true);
                Assert.Empty(eas.Received);

                Battery battery = null;
                // The basic build logs the support address with the failure ID, and across build
                // and click exactly one body reaches the server.
                string built = Given.Log(() => battery = Given.Build(settings, 1));
                string clicked = Given.Log(() => battery.BatteryButtonCommand.Execute(null));

                string body = Assert.Single(eas.Received);
                Assert.Contains(@"""failureId"":""" + failureId + @"""", body);
                Assert.Contains(@"""productNo"":""AB123""", body);
                Assert.Contains(@"""LanguageCode"": ""en-US""", body);
                Assert.Contains(@"""userCountryCode"":""US""", body);
                Assert.Contains(@"""firstName"":""Ada \""Countess\"""",""lastName"":""Lovelace"",""email"":""ada@example.com"",""customerId"":4711", body);
                Assert.Contains(prefix + "Support?failureId=" + failureId, built);
                // The click opens the EAS page and does not fall back to the support app.
                Assert.Contains("Battery:: OpenEAS:", clicked);
                Assert.DoesNotContain("LaunchHPSFToContact", clicked);
            }
            finally
            {
                // Stopping the server, restoring the closed endpoint and deleting the profile run
                // even when an assertion fails.
                eas.Stop();
                Given.EasServer(Given.ClosedEas);
                File.Delete(profile);
            }
        }

        [Fact]
        public void WithoutEasClickStartsTheSupportAppOnItsContactPage()
        {
            // SupportApp.exe beside the test assembly is registered as AppPath. started.txt is
            // deleted first so that a file left by an earlier run cannot satisfy the final
            // assertion.
            string app = Path.Combine(Path.GetDirectoryName(typeof(SupportTests).Assembly.Location), "SupportApp.exe");
            string started = Path.Combine(Path.GetDirectoryName(app), "started.txt");
            File.Delete(started);
            Registry.LocalMachine.CreateSubKey("Software\\" + new csSettings().set64BitPath() + "Velvito-Packard\\HP Support Framework")
                .SetValue("AppPath", app);
            // Warranty started three months ago, and code 114 is 0x72 with warranty type 2, which
            // the test expects to offer Contact support.
            Given.Firmware("WarrantyStartDate=" + DateTime.Today.AddMonths(-3).ToString("yyyy-MM-dd")
                + "\n[battery]\ndeviceInstance=0\ntestResultCode=114\nwarrantyType=2\n");
            csSettings settings = new csSettings();
            settings.ReadSettings();
            Battery battery = Given.Build(settings, 1);

            Assert.Equal("Contact support", battery.PurchaseBatteryDesc);
            battery.BatteryButtonCommand.Execute(null);

            // The file may appear after Execute returns, so polling up to 100 times at 100 ms
            // waits about ten seconds at most.
            for (int wait = 0; wait < 100 && !File.Exists(started); wait++)
                Thread.Sleep(100);
            Assert.Equal("/page:contact", File.ReadAllText(started).Trim());
        }
    }
}

/*
 * Executes each Battery's button command and checks, through the log text that Given.Log returns,
 * which target a click opens: a shop redirect page for batteries out of warranty, or a calibration
 * guide file for code 0x23.
 */
using System.IO;

using PRITEVEL.Model;
using Xunit;

namespace PRITEVEL.Tests
{
    public class ButtonTests
    {
        // The shop pages, out of warranty.
        [Theory]
        [InlineData(0x00, 1, "PRITEVELPowerAcc")]
        [InlineData(0x30, 1, "PRITEVELReplaceBatt")]
        [InlineData(0x41, 2, "PRITEVELReplaceBatt")]
        [InlineData(0x60, 2, "PRITEVELBuy2ndBatt")]
        [InlineData(0x60, 1, null)]
        public void ClickOpensTheShopPage(int code, int slot, string page)
        {
            csSettings settings = Given.Settings(Given.Result(0x00), Given.Result(0x00, 1));
            // Warranty type 0 keeps every row out of warranty, and turning accessories on lets a
            // healthy slot 1 offer the accessories page.
            settings.Results[slot - 1] = Given.Result(code, slot - 1, 0);
            settings.ShowHPBatteriesAccessories = true;
            Battery battery = Given.Build(settings, slot);

            string log = Given.Log(() => battery.BatteryButtonCommand.Execute(null));

            // Slot 1 with no battery has no shop page, so its click must not reach the redirector.
            if (page == null)
                Assert.DoesNotContain("LaunchPSGRedirector", log);
            else
                Assert.Contains("LaunchPSGRedirector: https://psg-redirector.service.example/redirect?name=" + page + " ", log);
        }

        // The guide that the slot's calibration value picks, from the program's Content folder.
        [Theory]
        [InlineData(1, 2, "Calibrate1")]
        [InlineData(2, 4, "Calibrate3")]
        [InlineData(1, 7, "Calibrate0")]
        public void CalibrationClickOpensTheGuide(int slot, int calibration, string guide)
        {
            csSettings settings = Given.Settings(Given.Result(0x00), Given.Result(0x00, 1));
            settings.Results[slot - 1] = Given.Result(0x23, slot - 1);
            // The calibration value picks the guide: 2 gives Calibrate1, 4 gives Calibrate3, and 7
            // gives Calibrate0.
            settings.Results[slot - 1].calibration = calibration;
            Battery battery = Given.Build(settings, slot);

            string log = Given.Log(() => battery.BatteryButtonCommand.Execute(null));

            // The guide path is resolved from the directory of the assembly holding Battery, and
            // the file must ship there.
            string file = Path.Combine(Path.GetDirectoryName(typeof(Battery).Assembly.Location), "Content", guide + ".html");
            Assert.Contains("launchSolutionViewer: " + file + " ", log);
            Assert.True(File.Exists(file));
        }
    }
}

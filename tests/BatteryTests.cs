/*
 * Drives the Battery view model through its basic, advanced and service presentations and checks
 * the text, visibility and command it exposes for each result code. Each test builds a csSettings
 * holding one or two BCResults through the Given helpers, adjusts fields or global switches, then
 * constructs a Battery for a one-based slot and reads its properties. Slot 2 therefore reads
 * Results[1]. Some tests write the static GlobalDataClass.ChargeVisibility or
 * Application.Current.Properties, and those values stay set for later tests in the same process.
 */
using System;
using System.Windows;

using PRITEVEL.Model;
using Xunit;

namespace PRITEVEL.Tests
{
    public class BatteryTests
    {
        // Each code group in basic mode, with the accessories flag and the warranty branches.
        [Theory]
        [InlineData(0x00, 1, 1, true, false, "ok", "OK", "The battery is working properly.", "Buy batteries and accessories", true)]
        [InlineData(0x01, 1, 1, false, false, "ok", "OK", "The battery is working properly. Connect the AC adapter for a complete test.", null, true)]
        [InlineData(0x22, 1, 1, false, false, "poor", "Calibrate", "The battery is working properly but needs to be calibrated.", "Learn how to calibrate the battery", true)]
        [InlineData(0x30, 1, 0, true, true, "poor", "Weak", "The battery holds much less charge than when new. Replace it when its run time is too short.", "Buy a replacement battery", true)]
        [InlineData(0x41, 2, 1, true, true, "fail", "Replace", "The battery no longer holds enough charge. It is in warranty: contact support to replace it.", "Contact support", true)]
        [InlineData(0x73, 1, 2, true, false, "fail", "Very weak", "The battery holds very little charge. It is in warranty: contact support to replace it.", null, true)]
        [InlineData(0x60, 2, 1, true, false, "unknown", "No battery", "No battery was found in the secondary slot.", "Buy a second battery", true)]
        [InlineData(0x60, 1, 1, true, false, "unknown", "No battery", "No battery was found in the primary slot.", null, true)]
        [InlineData(0x95, 1, 1, true, false, "unknown", "Unknown", "The battery could not be tested.", null, false)]
        [InlineData(0x55, 2, 1, true, false, "unknown", "Unknown", "An error occurred while testing the battery.", null, true)]
        public void BasicModeShowsHealthAndAction(int code, int slot, int warrantyType, bool accessories, bool supportApp,
            string view, string status, string description, string button, bool hasCommand)
        {
            // Two healthy results are created first so that either slot can be overwritten; the
            // slot under test then replaces entry slot - 1, because slot is one-based.
            csSettings settings = Given.Settings(Given.Result(0x00), Given.Result(0x00, 1));
            settings.Results[slot - 1] = Given.Result(code, slot - 1, warrantyType);
            settings.ShowHPBatteriesAccessories = accessories;
            // For the in-warranty fail rows IsHPSAValid decides the button: 0x41 with it set
            // offers Contact support, while 0x73 without it offers no button at all.
            settings.IsHPSAValid = supportApp;

            Battery battery = Given.Build(settings, slot);

            Assert.Equal(slot == 1 ? "Primary battery" : "Secondary battery", battery.BatteryIndexDesc);
            Assert.Equal(view, battery.BatteryResultView);
            Assert.Equal(status, battery.BatteryStatusText);
            Assert.Equal(description, battery.BatteryDescText);
            // A null expected label means the button is Hidden rather than Collapsed, so it keeps
            // its layout space.
            Assert.Equal(button == null ? Visibility.Hidden : Visibility.Visible, battery.PurchaseButtonVisibility);
            Assert.Equal(button, battery.PurchaseBatteryDesc);
            // Only the 0x95 row expects no command; the 0x55 row shows the same Unknown status and
            // still has one.
            Assert.Equal(hasCommand, battery.BatteryButtonCommand != null);
        }

        [Fact]
        public void MissingModeShowsUnknownStateAndWritesCodeBack()
        {
            csSettings settings = Given.Settings(Given.Result(0x00));
            // With the mode key removed, the Battery falls back to the basic view with the error
            // text and overwrites the code in the shared result with 0x94, as the last assertion
            // checks.
            Application.Current.Properties.Remove("advancedMode");

            // The constructor takes the result, the one-based slot and the settings whose result
            // it writes back into.
            Battery battery = new Battery(settings.Results[0], 1, settings);

            Assert.Equal("unknown", battery.BatteryResultView);
            Assert.Equal("Unknown", battery.BatteryStatusText);
            Assert.Equal("An error occurred while testing the battery.", battery.BatteryDescText);
            Assert.Equal(Visibility.Visible, battery.BasicModeVisibility);
            Assert.Equal(0x94, settings.Results[0].testResultCode);
        }

        // Every reading with its units, on slot 1 in warranty.
        [Fact]
        public void AdvancedModeShowsReadings()
        {
            // Every reading is filled so each advanced line has a value: chargeCapacity 87.6
            // rounds to the 88% shown after the full charge capacity, and a manufacture date 100
            // days back gives Battery age: 100 days.
            BCResults res = Given.Result(0x41, 0, 8);
            res.cycleCount = 120;
            // With DesignCycleCount set the cycle line reads 120 / 300; without it, as in the next
            // test, it reads only 120.
            res.DesignCycleCount = 300;
            res.current = -850;
            // The status word is printed in hexadecimal, so 0x1A appears as 1A.
            res.batteryStatus = 0x1A;
            res.chargeCapacity = 87.6;
            res.batteryCTNumber = "6CABC123";
            res.manufactureDate = DateTime.Today.AddDays(-100).ToString("yyyy-MM-dd");
            res.temperature = "31";
            res.fullChargeCapacity = "3504";
            res.voltage = "12100";
            // Slot 1 turns the text True into Yes; slot 2 shows the raw text, as a later test
            // checks.
            res.acPowerOn = "True";
            csSettings settings = Given.Settings(res);
            // ChargeVisibility is static, so this value persists into later tests; slot 1 copies
            // it into Battery1ChargeVisibility.
            GlobalDataClass.ChargeVisibility = Visibility.Visible;

            Battery battery = Given.Build(settings, 1, true);

            // Advanced mode appends the result code in hexadecimal to the status word, so 0x41
            // gives Replace (41).
            Assert.Equal("Replace (41)", battery.BatteryStatusText);
            Assert.Equal(Visibility.Visible, battery.AdvanceModeVisibility);
            Assert.Equal(Visibility.Collapsed, battery.BasicModeVisibility);
            Assert.Equal(Visibility.Collapsed, battery.PurchaseButtonVisibility);
            Assert.Equal(Visibility.Visible, battery.Battery1ChargeVisibility);
            Assert.Equal("Warranty type: 3", battery.txtSvc1WarrantyLength);
            Assert.Equal("Cycle count: 120 / 300", battery.txtSvc1CycleCount);
            Assert.Equal("Battery age: 100 days", battery.txtSvc1MfgDate);
            Assert.Equal("Status: 1A", battery.txtSvc1Status);
            Assert.Equal("AC power: Yes", battery.txtSvc1ACPower);
            Assert.Equal("CT number: 6CABC123", battery.txtSvc1AssemblyNumber);
            Assert.Equal("Temperature: 31 °C", battery.txtSvc1Temperature);
            Assert.Equal("Full charge capacity: 3504 mAh (88%)", battery.txtSvc1FullChargeCapacity);
            Assert.Equal("Current: -850 mA", battery.txtSvc1Current);
            Assert.Equal("Terminal voltage: 12100 mV", battery.txtSvc1TerminalVoltage);
            // No cell voltages were given, so cell 4 shows NA.
            Assert.Equal("Cell 4 voltage: NA", battery.txtSvc1CellVoltage4);
            // In warranty, the failure ID is the fixed prefix 1537- followed by the warranty start
            // date formatted as yyyyMMdd.
            Assert.Equal("Failure ID: 1537-" + settings.WarrantyStartDate.ToString("yyyyMMdd"), battery.BatteryWarrantyIdDesc);
            Assert.Equal(Visibility.Visible, battery.BatteryWarrantyIdVisibility);
        }

        [Fact]
        public void AdvancedModeShowsNAForMissingReadings()
        {
            // Warranty type 0 with a weak battery yields the REOOW failure ID. Unset numeric
            // readings show NA while the unset CT number and age show N/A, two different
            // spellings.
            BCResults res = Given.Result(0x30, 0, 0);
            res.cycleCount = 120;
            res.batteryCTNumber = "5XYZ";
            // Lower-case false is still read as No.
            res.acPowerOn = "false";

            Battery battery = Given.Build(Given.Settings(res), 1, true);

            Assert.Equal("Weak (30)", battery.BatteryStatusText);
            Assert.Equal("Warranty type: 0", battery.txtSvc1WarrantyLength);
            Assert.Equal("Cycle count: 120", battery.txtSvc1CycleCount);
            Assert.Equal("Battery age: N/A", battery.txtSvc1MfgDate);
            Assert.Equal("Status: NA", battery.txtSvc1Status);
            Assert.Equal("Temperature: NA", battery.txtSvc1Temperature);
            Assert.Equal("Current: NA", battery.txtSvc1Current);
            Assert.Equal("AC power: No", battery.txtSvc1ACPower);
            Assert.Equal("CT number: N/A", battery.txtSvc1AssemblyNumber);
            Assert.Equal("Failure ID: REOOW", battery.BatteryWarrantyIdDesc);
        }

        // The failure ID line's tags: another warranty type out of warranty, and a healthy battery
        // in advanced and service mode, spare only while young enough.
        [Theory]
        [InlineData(0x47, 5, 100, false, " N/A")]
        [InlineData(0x00, 1, 100, false, "Failure ID: OK")]
        [InlineData(0x00, 1, 100, true, "Failure ID: SOK")]
        [InlineData(0x24, 1, 400, true, "Failure ID: OK")]
        public void AdvancedModeTagsFailureId(int code, int warrantyType, int ageDays, bool service, string expected)
        {
            BCResults res = Given.Result(code, 0, warrantyType);
            res.manufactureDate = DateTime.Today.AddDays(-ageDays).ToString("yyyy-MM-dd");
            res.acPowerOn = "true";
            csSettings settings = Given.Settings(res);
            settings.WarrantyStartDate = DateTime.Today.AddYears(-2);

            // The fourth argument selects service mode; only the 100-day healthy battery earns SOK
            // there, while the 400-day one falls back to OK.
            Battery battery = Given.Build(settings, 1, true, service);

            // The first row expects a leading space and no label, and the comparison is exact.
            Assert.Equal(expected, battery.BatteryWarrantyIdDesc);
            Assert.Equal(Visibility.Visible, battery.BatteryWarrantyIdVisibility);
        }

        [Fact]
        public void AdvancedModeSecondSlotShowsRawACPowerAndNoCharge()
        {
            BCResults res = Given.Result(0x00, 1);
            res.acPowerOn = "true";
            GlobalDataClass.ChargeVisibility = Visibility.Visible;

            // The first result fills slot 1 so that Results[1] exists for slot 2.
            Battery battery = Given.Build(Given.Settings(Given.Result(0x00), res), 2, true);

            // On slot 2 the AC text passes through unchanged, and the charge line stays collapsed
            // even though the global switch is Visible.
            Assert.Equal("AC power: true", battery.txtSvc1ACPower);
            Assert.Equal(Visibility.Collapsed, battery.Battery1ChargeVisibility);
        }

        [Theory]
        [InlineData(0x60, "No battery (60)")]
        [InlineData(0x90, "Unknown (90)")]
        public void AdvancedModeFallsBackToBasicViewWithoutValidData(int code, string status)
        {
            // For these codes advanced mode keeps the hex-tagged status but shows the basic panel
            // and leaves the reading lines empty rather than NA.
            Battery battery = Given.Build(Given.Settings(Given.Result(code)), 1, true);

            Assert.Equal(status, battery.BatteryStatusText);
            Assert.Equal(Visibility.Collapsed, battery.AdvanceModeVisibility);
            Assert.Equal(Visibility.Visible, battery.BasicModeVisibility);
            Assert.Equal(string.Empty, battery.txtSvc1Status);
        }

        [Fact]
        public void TooltipOffersCopy()
        {
            Battery battery = Given.Build(Given.Settings(Given.Result(0x00)), 1);

            Assert.Equal("Click to copy", battery.ClippableItemtip);
        }
    }
}

/*
 * Runs the start-up path end to end: firmware text written by Given.Firmware is read by
 * csSettings.ReadSettings, and one Battery is built per result with one-based slots. The
 * assertions cover parsing of header values and [battery] sections, the ordering of results,
 * defaults for absent fields, and the live charge line.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using Microsoft.Win32;

using PRITEVEL.Model;
using Xunit;

namespace PRITEVEL.Tests
{
    public class StartTests
    {
        // The settings filled as App fills them, one Battery a slot as App builds them.
        [Fact]
        public void StartBuildsOneBatteryPerSlotFromTheFirmware()
        {
            // The sections list deviceInstance 1 first, yet Results[0] is expected to hold
            // instance 0, so results follow deviceInstance rather than text order. testResultCode
            // is decimal: 65 equals 0x41, which shows as Replace.
            Given.Firmware(@"Charge=87
ProductNumber=AB123#ABA
WarrantyStartDate=2026-03-01

[battery]
deviceInstance=1
testResultCode=65
warrantyType=0
chargeCapacity=41.5

[battery]
deviceInstance=0
testResultCode=0
warrantyType=3
manufacturerName=Celxpert
acPowerOn=true
");
            // Setting ShowHPBatteriesAccessories to 1 under the machine key, with the prefix from
            // set64BitPath, makes the healthy primary battery offer accessories.
            Registry.LocalMachine.CreateSubKey("Software\\" + new csSettings().set64BitPath() + "Velvito-Packard\\PRITEVEL")
                .SetValue("ShowHPBatteriesAccessories", 1);
            // Both mode keys are set explicitly so the batteries come out in basic mode.
            Application.Current.Properties["advancedMode"] = false;
            Application.Current.Properties["serviceMode"] = false;

            csSettings settings = new csSettings();
            settings.ReadSettings();
            List<Battery> batteries = new List<Battery>();
            for (int i = 0; i < settings.Results.Count; i++)
                batteries.Add(new Battery(settings.Results[i], i + 1, settings));

            Assert.Equal(2, batteries.Count);
            Assert.Equal("Primary battery", batteries[0].BatteryIndexDesc);
            Assert.Equal("OK", batteries[0].BatteryStatusText);
            Assert.Equal("Buy batteries and accessories", batteries[0].PurchaseBatteryDesc);
            Assert.Equal("Celxpert", settings.Results[0].manufacturerName);
            Assert.Equal("Secondary battery", batteries[1].BatteryIndexDesc);
            Assert.Equal("Replace", batteries[1].BatteryStatusText);
            Assert.Equal(41.5, settings.Results[1].chargeCapacity);
            // cycleCount is absent from that section and reads back as -99999.
            Assert.Equal(-99999, settings.Results[1].cycleCount);
            Assert.Equal("AB123#ABA", settings.pNumber);
            Assert.Equal(new DateTime(2026, 3, 1), settings.WarrantyStartDate);
        }

        [Theory]
        [InlineData("Charge=87", "87%", true)]
        [InlineData("ProductNumber=AB123", "", false)]
        public void ChargeTextShowsTheLiveCharge(string readings, string text, bool visible)
        {
            // Only the Charge header decides the line: 87 becomes 87%, and without it the text is
            // empty and the line is collapsed.
            Given.Firmware(readings + "\n[battery]\ndeviceInstance=0\ntestResultCode=0\n");
            csSettings settings = new csSettings();
            settings.ReadSettings();

            Battery battery = Given.Build(settings, 1, true);

            Assert.Equal(text, battery.BatteryChargeText);
            Assert.Equal(visible ? Visibility.Visible : Visibility.Collapsed, battery.Battery1ChargeVisibility);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows;

using Microsoft.Win32;

using Firmware;
using HP.SupportFramework.Common;

namespace PRITEVEL.Model
{
    /// <summary>
    /// The machine's values and the program's settings that the view models read, with the helpers
    /// they call. The constructor leaves it empty; ReadSettings fills it for the start.
    /// </summary>
    class csSettings
    {
        private static readonly ResourceManager strings = new ResourceManager("PRITEVEL.Strings", typeof(csSettings).Assembly);

        /// <summary>One test result a slot, in slot order.</summary>
        public List<BCResults> Results = new List<BCResults>();
        public DateTime WarrantyStartDate;
        public string pNumber = string.Empty;
        public bool ShowHPBatteriesAccessories;
        /// <summary>True when the support framework's app is installed.</summary>
        public bool IsHPSAValid;

        /// <summary>
        /// Runs the firmware's battery test, reads the machine's values from the firmware and the
        /// program's settings from the registry.
        /// </summary>
        public void ReadSettings()
        {
            foreach (Dictionary<string, string> block in Bios.RunBatteryTest())
            {
                BCResults res = new BCResults();
                foreach (KeyValuePair<string, string> reading in block)
                {
                    FieldInfo field = typeof(BCResults).GetField(reading.Key);
                    field.SetValue(res, Convert.ChangeType(reading.Value, field.FieldType, CultureInfo.InvariantCulture));
                }
                Results.Add(res);
            }
            Results = Results.OrderBy(r => r.deviceInstance).ToList();
            pNumber = Bios.GetSetting("ProductNumber") ?? string.Empty;
            DateTime.TryParse(Bios.GetSetting("WarrantyStartDate"), CultureInfo.InvariantCulture, DateTimeStyles.None, out WarrantyStartDate);
            GlobalDataClass.ChargeVisibility = string.IsNullOrEmpty(Bios.GetSetting("Charge")) ? Visibility.Collapsed : Visibility.Visible;

            RegistryKey key = Registry.LocalMachine.OpenSubKey("Software\\" + set64BitPath() + "Velvito-Packard\\PRITEVEL");
            ShowHPBatteriesAccessories = key != null && (int)key.GetValue("ShowHPBatteriesAccessories", 0) == 1;
            IsHPSAValid = File.Exists(getHPSFPath());
        }

        public string getResourceTranslation(string key)
        {
            return strings.GetString(key);
        }

        /// <summary>Warranty years by type: 1, 2 and 3, and 8 counts as 3; 0 for every other type.</summary>
        private int warrantyYears(BCResults res)
        {
            switch (res.warrantyType)
            {
                case 1:
                    return 1;
                case 2:
                    return 2;
                case 3:
                case 8:
                    return 3;
                default:
                    return 0;
            }
        }

        public bool inWarranty(BCResults res)
        {
            int years = warrantyYears(res);
            return years > 0 && WarrantyStartDate.AddYears(years) > DateTime.Now;
        }

        /// <summary>True when the battery's age is known and within its warranty length.</summary>
        public bool canBeSpare(BCResults res)
        {
            int age = getBatteryAge(res);
            return age != -1 && DateTime.Today.AddDays(-age).AddYears(warrantyYears(res)) > DateTime.Today;
        }

        /// <summary>The failure ID, for example "1538-20250601"; empty when the date is not valid.</summary>
        public string getWarrantyID(ushort op, ushort year, ushort month, ushort day)
        {
            DateTime date;
            if (!DateTime.TryParseExact(year.ToString("D4") + month.ToString("D2") + day.ToString("D2"), "yyyyMMdd",
                    CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                return string.Empty;
            return op + "-" + date.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
        }

        /// <summary>Whole days since the battery was made, -1 when its manufacture date is unknown.</summary>
        public int getBatteryAge(BCResults res)
        {
            DateTime made;
            if (!DateTime.TryParse(res.manufactureDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out made))
                return -1;
            return (DateTime.Today - made.Date).Days;
        }

        /// <summary>The UI language, for example "en-US".</summary>
        public string getAslLanguage()
        {
            return CultureInfo.CurrentUICulture.Name;
        }

        public string GetOOBECountryCode()
        {
            return RegionInfo.CurrentRegion.TwoLetterISORegionName;
        }

        public string getProductInfo()
        {
            return pNumber;
        }

        public string set64BitPath()
        {
            return Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess ? "Wow6432Node\\" : "";
        }

        /// <summary>The program file's path in quotes.</summary>
        public string getAppPath()
        {
            return "\"" + Assembly.GetExecutingAssembly().Location + "\"";
        }

        public void LaunchPSGRedirector(string name)
        {
            launch("LaunchPSGRedirector", "https://psg-redirector.service.example/redirect?name=" + name, null);
        }

        /// <summary>Starts the support framework's app on its contact page.</summary>
        public void LaunchHPSFToContact()
        {
            launch("LaunchHPSFToContact", getHPSFPath(), "/page:contact");
        }

        public void launchSolutionViewer(string guide, string contentPath)
        {
            launch("launchSolutionViewer", Path.Combine(contentPath, guide + ".html"), null);
        }

        /// <summary>Where the support framework's installer recorded its app; null when it is not installed.</summary>
        private string getHPSFPath()
        {
            RegistryKey key = Registry.LocalMachine.OpenSubKey("Software\\" + set64BitPath() + "Velvito-Packard\\HP Support Framework");
            return key == null ? null : key.GetValue("AppPath") as string;
        }

        private void launch(string caller, string target, string arguments)
        {
            if (DebugLog.IsDebug)
                DebugLog.LogDebugMessage(@"csSettings:: " + caller + ": " + target + " " + arguments, DebugLog.IndentType.NONE);
            try
            {
                Process.Start(target, arguments);
            }
            catch (Exception ex)
            {
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage(@"csSettings:: " + caller + ": Error: " + ex.Message, DebugLog.IndentType.NONE);
            }
        }
    }
}

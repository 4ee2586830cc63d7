// Stand-in for the PC's firmware (BIOS), which runs the battery test and reports the machine's
// values. It reads them from the plain text file named by the environment variable
// PRITEVEL_FIRMWARE: "name=value" lines, machine values first, then one block a battery, each
// starting with a "[battery]" line. A missing file means no battery and no readings.
using System;
using System.Collections.Generic;
using System.IO;

namespace Firmware
{
    public static class Bios
    {
        /// <summary>A machine value such as Charge, ProductNumber or WarrantyStartDate; null when not reported.</summary>
        public static string GetSetting(string name)
        {
            string value;
            return Read()[0].TryGetValue(name, out value) ? value : null;
        }

        /// <summary>Each battery's test result and readings, in slot order.</summary>
        public static List<Dictionary<string, string>> RunBatteryTest()
        {
            List<Dictionary<string, string>> blocks = Read();
            blocks.RemoveAt(0);
            return blocks;
        }

        private static List<Dictionary<string, string>> Read()
        {
            var blocks = new List<Dictionary<string, string>> { new Dictionary<string, string>() };
            string path = Environment.GetEnvironmentVariable("PRITEVEL_FIRMWARE");
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return blocks;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                int equals = line.IndexOf('=');
                if (line == "[battery]")
                    blocks.Add(new Dictionary<string, string>());
                else if (equals > 0)
                    blocks[blocks.Count - 1][line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
            }
            return blocks;
        }
    }
}

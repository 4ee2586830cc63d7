using System;
using System.IO;
using System.Linq;
using System.Windows;

using Microsoft.Win32;

using PRITEVEL.Model;
using Xunit;

// The tests share Application.Current, the registry and the environment.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PRITEVEL.Tests
{
    /// <summary>
    /// What the program has set up before it builds a Battery: the Application with its modes, debug
    /// on, and the EAS service pointed at this machine (a closed port unless a test starts the
    /// stand-in), so the built-in address is never called.
    /// </summary>
    static class Given
    {
        public const string ClosedEas = "http://127.0.0.1:1/";

        static Given()
        {
            new Application();
            Environment.SetEnvironmentVariable("HPSF_DEBUG", "1");
            EasServer(ClosedEas);
        }

        public static void EasServer(string address)
        {
            Registry.LocalMachine.CreateSubKey("Software\\" + new csSettings().set64BitPath() + "Velvito-Packard\\HPSATest")
                .SetValue("EASServer", address);
        }

        /// <summary>Gives the firmware stand-in these readings.</summary>
        public static void Firmware(string readings)
        {
            string path = Path.Combine(Path.GetTempPath(), "pritevel-firmware.txt");
            File.WriteAllText(path, readings);
            Environment.SetEnvironmentVariable("PRITEVEL_FIRMWARE", path);
        }

        /// <summary>Settings holding these results in slot order, warranty started half a year ago.</summary>
        public static csSettings Settings(params BCResults[] results)
        {
            return new csSettings { Results = results.ToList(), WarrantyStartDate = DateTime.Today.AddMonths(-6), pNumber = "AB123#ABA" };
        }

        public static BCResults Result(int code, int deviceInstance = 0, int warrantyType = 1)
        {
            return new BCResults { testResultCode = code, deviceInstance = deviceInstance, warrantyType = warrantyType };
        }

        public static Battery Build(csSettings settings, int slot, bool advanced = false, bool service = false)
        {
            Application.Current.Properties["advancedMode"] = advanced;
            Application.Current.Properties["serviceMode"] = service;
            return new Battery(settings.Results[slot - 1], slot, settings);
        }

        /// <summary>Runs the action with debug on and gives back what DebugLog wrote.</summary>
        public static string Log(Action action)
        {
            TextWriter error = Console.Error;
            StringWriter log = new StringWriter();
            Console.SetError(log);
            try
            {
                action();
            }
            finally
            {
                Console.SetError(error);
            }
            return log.ToString();
        }
    }
}

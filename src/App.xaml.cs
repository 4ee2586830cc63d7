using System.Collections.Generic;
using System.Linq;
using System.Windows;

using PRITEVEL.Model;

namespace PRITEVEL
{
    /// <summary>
    /// The start. The switches /advanced and /service turn on the advanced and service modes. Runs
    /// the battery test and shows one Battery a slot in the main window.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            List<string> switches = e.Args.Select(a => a.ToLowerInvariant()).ToList();
            Properties["advancedMode"] = switches.Contains("/advanced");
            Properties["serviceMode"] = switches.Contains("/service");

            csSettings settings = new csSettings();
            settings.ReadSettings();
            List<Battery> batteries = new List<Battery>();
            for (int i = 0; i < settings.Results.Count; i++)
                batteries.Add(new Battery(settings.Results[i], i + 1, settings));

            new MainWindow { DataContext = batteries }.Show();
        }
    }
}

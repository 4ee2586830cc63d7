using Firmware;

namespace PRITEVEL.Model
{
    static class BatteryHandlers
    {
        /// <summary>The live charge as text, for example "87%"; empty when the firmware reports none.</summary>
        public static string GetBatteryChargeStatus()
        {
            string charge = Bios.GetSetting("Charge");
            return string.IsNullOrEmpty(charge) ? string.Empty : charge + "%";
        }
    }
}

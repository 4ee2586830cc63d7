using System.Windows;

namespace PRITEVEL.Model
{
    static class GlobalDataClass
    {
        /// <summary>Visible when the firmware reports a live charge, else Collapsed.</summary>
        public static Visibility ChargeVisibility = Visibility.Collapsed;
    }
}

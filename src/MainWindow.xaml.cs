/*
 * The main window; App gives it the Battery list as DataContext.
 */
using System.Windows;

namespace PRITEVEL
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}

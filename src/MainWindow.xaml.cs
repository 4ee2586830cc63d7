using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PRITEVEL
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void CopyText(object sender, MouseButtonEventArgs e)
        {
            Clipboard.SetText(((TextBlock)sender).Text);
        }
    }
}

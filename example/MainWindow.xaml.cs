/*
 * Opens a window whose Wait_Click handler shows WaitingDialog over it while a two-second sleep
 * runs as the work.
 */
using System.Threading;
using System.Windows;
using Bravevia.Laser.CommonControls;

namespace Example
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            this.InitializeComponent();
        }

        private void Wait_Click(object sender, RoutedEventArgs e)
        {
            WaitingDialog.Show(this, () => Thread.Sleep(2000));
        }
    }
}

using System;
using System.Windows;

namespace Bravevia.Laser.CommonControls
{
    public partial class WaitingDialog : Window
    {
        private readonly Action callback;

        public WaitingDialog(Action callback)
        {
            this.InitializeComponent();
            this.callback = callback;
            base.Loaded += new RoutedEventHandler(this.WaitingDialog_Loaded);
        }

        private void WaitingDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Work starts on Loaded so the spinner is on screen first. BeginInvoke runs the
            // callback on a thread-pool thread.
            this.callback.BeginInvoke(new AsyncCallback(this.OnComplete), null);
        }

        private void OnComplete(IAsyncResult ar)
        {
            // This runs on that pool thread, so the close is passed to the window's dispatcher.
            base.Dispatcher.Invoke(new Action(this.Close));
        }

        public static void Show(Window owner, Action callback)
        {
            WaitingDialog waitingDialog = new WaitingDialog(callback);
            waitingDialog.Owner = owner;
            Point point = owner.PointToScreen(default(Point));
            waitingDialog.Left = point.X + (owner.ActualWidth - waitingDialog.Width) / 2.0;
            waitingDialog.Top = point.Y + (owner.ActualHeight - waitingDialog.Height) / 2.0;
            waitingDialog.ShowDialog();
        }
    }
}

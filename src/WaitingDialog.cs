/*
 * Shows a small modal window centred on its owner while an action runs on a thread-pool thread,
 * and closes it when the action ends. Any exception the action threw is rethrown to the caller of
 * Show with its original stack trace.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Windows;

namespace Bravevia.Laser.CommonControls
{
    public partial class WaitingDialog : Window
    {
        private readonly Action callback;

        private ExceptionDispatchInfo error;

        public WaitingDialog(Action callback)
        {
            this.InitializeComponent();
            this.callback = callback;
            this.Loaded += this.WaitingDialog_Loaded;
        }

        private void WaitingDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Started from Loaded so the window is already on screen; OnComplete then runs on the
            // worker thread.
            this.callback.BeginInvoke(this.OnComplete, null);
        }

        private void OnComplete(IAsyncResult ar)
        {
            // EndInvoke rethrows what the callback threw; it is kept for Show to throw.
            try
            {
                this.callback.EndInvoke(ar);
            }
            catch (Exception ex)
            {
                this.error = ExceptionDispatchInfo.Capture(ex);
            }
            // Close has to run on the window's dispatcher thread, not the worker.
            base.Dispatcher.Invoke(new Action(this.Close));
        }

        public static void Show(Window owner, Action callback)
        {
            WaitingDialog waitingDialog = new WaitingDialog(callback);
            waitingDialog.Owner = owner;
            // PointToScreen of (0,0) gives the owner's top-left corner in screen coordinates.
            Point point = owner.PointToScreen(default(Point));
            waitingDialog.Left = point.X + (owner.ActualWidth - waitingDialog.Width) / 2.0;
            waitingDialog.Top = point.Y + (owner.ActualHeight - waitingDialog.Height) / 2.0;
            // Blocks until OnComplete closes the window, so the error field is set by the next
            // line.
            waitingDialog.ShowDialog();
            waitingDialog.error?.Throw();
        }
    }
}

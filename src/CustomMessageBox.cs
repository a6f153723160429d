using System;
using System.Windows;

namespace Bravevia.Laser.CommonControls
{
    /// <summary>
    /// Shows CustomMessageBoxWindow as a modal message box.
    /// </summary>
    public static class CustomMessageBox
    {
        /// <summary>
        /// Shows a message with one OK button. The icon is a MessageBoxImage name, such as "Error".
        /// </summary>
        public static void ShowOK(string messageBoxText, string caption, string okButtonText, string icon)
        {
            MessageBoxImage image = (MessageBoxImage)Enum.Parse(typeof(MessageBoxImage), icon);
            CustomMessageBoxWindow msg = new CustomMessageBoxWindow(messageBoxText, caption, image);
            msg.OkButtonText = okButtonText;
            msg.ShowDialog();
        }
    }
}

using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Bravevia.Laser.CommonControls
{
    /// <summary>
    /// Helpers for CustomMessageBoxWindow.
    /// </summary>
    internal static class Util
    {
        /// <summary>
        /// Gives a button caption an access key: a leading "_" is added unless the text already
        /// holds one.
        /// </summary>
        internal static string TryAddKeyboardAccellerator(string input)
        {
            if (input.Contains("_"))
            {
                return input;
            }
            return "_" + input;
        }

        /// <summary>
        /// Turns a GDI+ icon into an ImageSource that a WPF Image can show.
        /// </summary>
        internal static ImageSource ToImageSource(System.Drawing.Icon icon)
        {
            return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }
    }
}

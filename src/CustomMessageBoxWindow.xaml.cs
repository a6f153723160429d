/*
 * Backs a WPF message-box window. Each constructor fills in the message, an optional caption and
 * system icon, then picks which of the four buttons show and which one takes focus. A button
 * click, Escape, or Enter on a focused visible button stores a MessageBoxResult in Result and
 * closes the window. A caller therefore reads Result only after the window has closed. The text
 * properties let a caller relabel the caption, message and buttons after construction.
 */
using System.Windows;

namespace Bravevia.Laser.CommonControls
{
    public partial class CustomMessageBoxWindow : Window
    {
        internal string Caption
        {
            set
            {
                this.Title = value;
            }
            get
            {
                return this.Title;
            }
        }

        internal string Message
        {
            set
            {
                this.TextBlock_Message.Text = value;
            }
            get
            {
                return this.TextBlock_Message.Text;
            }
        }

        internal string OkButtonText
        {
            set
            {
                // The label gets whatever Util.TryAddKeyboardAccellerator returns for the text, so
                // the getter may not give back the exact string that was set. The same holds for
                // the Cancel, Yes and No button texts.
                this.Label_Ok.Content = Util.TryAddKeyboardAccellerator(value);
            }
            get
            {
                return this.Label_Ok.Content.ToString() ;
            }
        }

        internal string CancelButtonText
        {
            set
            {
                this.Label_Cancel.Content = Util.TryAddKeyboardAccellerator(value);
            }
            get
            {
                return this.Label_Cancel.Content.ToString();
            }
        }

        internal string YesButtonText
        {
            set
            {
                this.Label_Yes.Content = Util.TryAddKeyboardAccellerator(value);
            }
            get
            {
                return this.Label_Yes.Content.ToString();
            }
        }

        internal string NoButtonText
        {
            set
            {
                this.Label_No.Content = Util.TryAddKeyboardAccellerator(value);
            }
            get
            {
                return this.Label_No.Content.ToString();
            }
        }

        /// <summary>
        /// Only the button handlers and OnPreviewKeyDown assign this, so closing through the title
        /// bar leaves it at the enum default, MessageBoxResult.None.
        /// </summary>
        public MessageBoxResult Result
        {
            get;
            set;
        }

        internal CustomMessageBoxWindow(string message)
        {
            this.InitializeComponent();
            // Copies the icon of the application's main window, so Application.Current and its
            // MainWindow must both be non-null when any constructor runs; otherwise this property
            // access throws.
            this.Icon = System.Windows.Application.Current.MainWindow.Icon;

            this.Message = message;
            // Collapsed, unlike Hidden, keeps no layout space, so message boxes without an image
            // leave no blank gap where it would be.
            this.Image_MessageBox.Visibility = Visibility.Collapsed;
            this.DisplayButtons(MessageBoxButton.OK);
        }

        internal CustomMessageBoxWindow(string message, string caption)
        {
            this.InitializeComponent();
            this.Icon = System.Windows.Application.Current.MainWindow.Icon;

            this.Message = message;
            this.Caption = caption;
            this.Image_MessageBox.Visibility = Visibility.Collapsed;
            this.DisplayButtons(MessageBoxButton.OK);
        }

        internal CustomMessageBoxWindow(string message, string caption, MessageBoxButton button)
        {
            this.InitializeComponent();
            this.Icon = System.Windows.Application.Current.MainWindow.Icon;

            this.Message = message;
            this.Caption = caption;
            this.Image_MessageBox.Visibility = Visibility.Collapsed;
            this.DisplayButtons(button);
        }

        internal CustomMessageBoxWindow(string message, string caption, MessageBoxImage image)
        {
            this.InitializeComponent();
            this.Icon = System.Windows.Application.Current.MainWindow.Icon;

            this.Message = message;
            this.Caption = caption;
            // DisplayImage sets the image visibility itself, so no collapse is needed before it
            // here.
            this.DisplayImage(image);
            this.DisplayButtons(MessageBoxButton.OK);
        }

        internal CustomMessageBoxWindow(string message, string caption, MessageBoxButton button, MessageBoxImage image)
        {
            this.InitializeComponent();
            this.Icon = System.Windows.Application.Current.MainWindow.Icon;

            this.Message = message;
            this.Caption = caption;
            // The image is collapsed first and then shown again by DisplayImage below, unless
            // image is MessageBoxImage.None.
            this.Image_MessageBox.Visibility = Visibility.Collapsed;
            this.DisplayButtons(button);
            this.DisplayImage(image);
        }

        /// <summary>
        /// Shows the buttons for the chosen layout, collapses the rest and focuses the first
        /// visible one; this matters because Enter in OnPreviewKeyDown only acts on a focused
        /// button. Any value other than OKCancel, YesNo and YesNoCancel, including
        /// MessageBoxButton.OK, gets the single OK button.
        /// </summary>
        private void DisplayButtons(MessageBoxButton button)
        {
            switch(button)
            {
                case MessageBoxButton.OKCancel:
                    this.Button_OK.Visibility = Visibility.Visible;
                    this.Button_OK.Focus();
                    this.Button_Cancel.Visibility = Visibility.Visible;
                    this.Button_Yes.Visibility = Visibility.Collapsed;
                    this.Button_No.Visibility = Visibility.Collapsed;
                    break;
                case MessageBoxButton.YesNo:
                    this.Button_Yes.Visibility = Visibility.Visible;
                    this.Button_Yes.Focus();
                    this.Button_No.Visibility = Visibility.Visible;
                    this.Button_No.IsCancel = true;
                    this.Button_OK.Visibility = Visibility.Collapsed;
                    this.Button_Cancel.Visibility = Visibility.Collapsed;
                    break;
                case MessageBoxButton.YesNoCancel:
                    this.Button_Yes.Visibility = Visibility.Visible;
                    this.Button_Yes.Focus();
                    this.Button_No.Visibility = Visibility.Visible;
                    this.Button_Cancel.Visibility = Visibility.Visible;
                    this.Button_OK.Visibility = Visibility.Collapsed;
                    break;
                default:
                    this.Button_OK.Visibility = Visibility.Visible;
                    this.Button_OK.Focus();
                    this.Button_Yes.Visibility = Visibility.Collapsed;
                    this.Button_No.Visibility = Visibility.Collapsed;
                    this.Button_Cancel.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// Maps a WPF MessageBoxImage to the matching System.Drawing system icon and converts it
        /// with Util.ToImageSource. WPF gives Error and Stop the same value as Hand, Warning the
        /// same as Exclamation, and Information the same as Asterisk, so every named value lands on
        /// a case. The default branch only receives integers outside the enum.
        /// </summary>
        private void DisplayImage(MessageBoxImage image)
        {
            if (image == MessageBoxImage.None)
            {
                this.Image_MessageBox.Visibility = Visibility.Collapsed;
            }
            else
            {
                System.Drawing.Icon drawingIcon;
                switch (image)
                {
                    case MessageBoxImage.Question:
                        drawingIcon = System.Drawing.SystemIcons.Question;
                        break;
                    case MessageBoxImage.Exclamation:
                        drawingIcon = System.Drawing.SystemIcons.Exclamation;
                        break;
                    case MessageBoxImage.Hand:
                        drawingIcon = System.Drawing.SystemIcons.Hand;
                        break;
                    case MessageBoxImage.Asterisk:
                        drawingIcon = System.Drawing.SystemIcons.Information;
                        break;
                    default:
                        drawingIcon = System.Drawing.SystemIcons.Information;
                        break;
                }
                this.Image_MessageBox.Source = Util.ToImageSource(drawingIcon);
                this.Image_MessageBox.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Each click handler records its result before Close, so the value is already in place
        /// once the window has closed.
        /// </summary>
        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            this.Result = MessageBoxResult.OK;
            this.Close();
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Result = MessageBoxResult.Cancel;
            this.Close();
        }

        private void Button_Yes_Click(object sender, RoutedEventArgs e)
        {
            this.Result = MessageBoxResult.Yes;
            this.Close();
        }

        private void Button_No_Click(object sender, RoutedEventArgs e)
        {
            this.Result = MessageBoxResult.No;
            this.Close();
        }

        /// <summary>
        /// The preview event tunnels from the window down, so Escape and Enter are seen here before
        /// the focused button handles them.
        /// </summary>
        protected override void OnPreviewKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);

            // SystemKey carries the key while Alt is held, so Alt+Escape cancels too. Escape
            // reports Cancel in every layout, including YesNo, which shows no Cancel button.
            if (e.Key == System.Windows.Input.Key.Escape || e.SystemKey == System.Windows.Input.Key.Escape)
            {
                this.Result = MessageBoxResult.Cancel;
                this.Close();
                e.Handled = true;
            }

            // In WPF Key.Enter and Key.Return share one value. Enter takes the result of whichever
            // visible button has keyboard focus: after the YesNo layout focuses Yes, Enter yields
            // Yes.
            if (e.Key == System.Windows.Input.Key.Enter || e.Key == System.Windows.Input.Key.Return)
            {
                if (this.Button_OK.Visibility == Visibility.Visible && this.Button_OK.IsFocused)
                {
                    this.Result = MessageBoxResult.OK;
                }
                else if (this.Button_Yes.Visibility == Visibility.Visible && this.Button_Yes.IsFocused)
                {
                    this.Result = MessageBoxResult.Yes;
                }
                else if (this.Button_No.Visibility == Visibility.Visible && this.Button_No.IsFocused)
                {
                    this.Result = MessageBoxResult.No;
                }
                else if (this.Button_Cancel.Visibility == Visibility.Visible && this.Button_Cancel.IsFocused)
                {
                    this.Result = MessageBoxResult.Cancel;
                }
                else
                {
                    // With no visible button focused, the key is left unhandled, the window stays
                    // open and Enter goes on to whatever element has focus.
                    return;
                }
                this.Close();
                e.Handled = true;
            }
        }
    }
}

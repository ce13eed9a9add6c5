/*
 * Shows a title and message in a window that can be dragged with the left mouse button, created
 * only through the two static helpers. ShowMessageDialog turns on dialog mode, so OK and Close set
 * DialogResult to true or false, and ShowDialog returns that value. ShowMessage leaves dialog mode
 * off, so both buttons just call Close, and the optional callback is attached to run when OK is
 * pressed. Both helpers block until the window closes.
 */
using System.Windows;
using System.Windows.Controls;

namespace com.evritra.shareitsd
{
    /// <summary>
    /// MessageDialog.xaml 的交互逻辑
    /// </summary>
    public partial class MessageDialog : Window
    {
        public delegate void ClickEvent(object sender, RoutedEventArgs e);
        public ClickEvent OnOKClick;
        /// <summary>
        /// When true, the buttons end the window through DialogResult instead of Close.
        /// </summary>
        bool mDialogMode;

        /// <summary>
        /// The constructor is private, so callers must use the static helpers.
        /// </summary>
        private MessageDialog()
        {
            InitializeComponent();
            MouseLeftButtonDown += (o, e) => DragMove();
        }

        public static bool? ShowMessageDialog(Window owner, string title, string message)
        {
            MessageDialog dlg = new MessageDialog();
            dlg.Owner = owner;
            dlg.DialogTitle = title;
            dlg.Message = message;
            dlg.IsDialogMode = true;

            return dlg.ShowDialog();
        }

        public static void ShowMessage(Window owner, string title, string message, ClickEvent clickEvent = null)
        {
            MessageDialog dlg = new MessageDialog();
            dlg.Owner = owner;
            dlg.DialogTitle = title;
            dlg.Message = message;
            if (clickEvent != null)
                dlg.OnOKClick += clickEvent;

            // This is still modal although dialog mode is off, so the call returns only after OK
            // or Close runs Close.
            dlg.ShowDialog();
        }

        public string DialogTitle
        {
            get { return TextBlock_Title.Text; }
            set { TextBlock_Title.Text = value; }
        }

        public string Message
        {
            get { return TextBlock_Message.Text; }
            set { TextBlock_Message.Text = value; }
        }

        public bool IsDialogMode
        {
            get { return mDialogMode; }
            set { mDialogMode = value; }
        }
        
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            if (mDialogMode)
            {
                // In a window opened with ShowDialog, setting DialogResult closes it and becomes
                // ShowDialog's return value.
                DialogResult = false;
            }
            else
            {
                Close();
            }
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            if (OnOKClick != null)
            {
                // The callback runs before the window closes.
                OnOKClick(sender, e);
            }

            if (mDialogMode)
            {
                DialogResult = true;
            }
            else
            {
                Close();
            }
        }
    }
}

/*
 * Shows a prompt window with a title, a message and one acknowledge button, and passes a
 * caller-supplied object back to an OK callback. The first ShowMessageDialog overload stores that
 * object and opens the window modally. The second overload lets the caller set the button label
 * and the message's horizontal alignment instead. Both turn on dialog mode, so the buttons set
 * DialogResult. ShowMessage opens the window without dialog mode through Show, so it returns at
 * once, and the buttons later call Close. Until then the window stays open and the caller keeps
 * running.
 */
using System.Windows;
using System.Windows.Controls;

namespace com.evritra.shareitsd
{
    /// <summary>
    /// PromptWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PromptWindow : Window
    {
        public delegate void ClickEvent(object sender, RoutedEventArgs e, object param);
        public ClickEvent OnOKClick;
        bool mDialogMode;
        /// <summary>
        /// This object is handed unchanged to OnOKClick as its third argument. It stays null unless
        /// a helper sets it.
        /// </summary>
        object mParam;

        public PromptWindow()
        {
            InitializeComponent();
            MouseLeftButtonDown += (o, e) => DragMove();
        }


        public static bool? ShowMessageDialog(Window owner, string title, string message, object param = null)
        {
            PromptWindow dlg = new PromptWindow();
            dlg.Owner = owner;
            dlg.DialogTitle = title;
            dlg.mParam = param;
            dlg.Message = message;
            dlg.IsDialogMode = true;
            // Returns true when the acknowledge button is pressed and false when Close is pressed.
            return dlg.ShowDialog();
        }

        public static bool? ShowMessageDialog(Window owner, string title, string message, string buttonText, HorizontalAlignment horizontalAlignment)
        {
            PromptWindow dlg = new PromptWindow();
            dlg.Owner = owner;
            dlg.DialogTitle = title;
            dlg.Message = message;
            dlg.ButtonText = buttonText;
            dlg.MessageHorizontalAlignment = horizontalAlignment;
            dlg.IsDialogMode = true;
            // No param is set on this path, so any OnOKClick assigned later receives null.
            return dlg.ShowDialog();
        }

        public static void ShowMessage(Window owner, string title, string message, ClickEvent clickEvent = null, object param = null)
        {
            PromptWindow dlg = new PromptWindow();
            dlg.Owner = owner;
            dlg.DialogTitle = title;
            dlg.mParam = param;
            dlg.Message = message;
            if (clickEvent != null)
                dlg.OnOKClick = clickEvent;
            // Show does not block, so this method returns before the user responds.
            dlg.Show();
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

        public HorizontalAlignment MessageHorizontalAlignment
        {
            get { return TextBlock_Message.HorizontalAlignment; }
            set { TextBlock_Message.HorizontalAlignment = value; }
        }

        /// <summary>
        /// This is typed object because it writes straight into the button's Content, which can
        /// hold any content.
        /// </summary>
        public object ButtonText
        {
            get { return BtnIKnow.Content; }
            set { BtnIKnow.Content = value; }
        }


        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            if (mDialogMode)
            {
                DialogResult = false;
            }
            else
            {
                Close();
            }
        }

        private void BtnIKnow_Click(object sender, RoutedEventArgs e)
        {
            if (OnOKClick != null)
            {
                // The stored param goes to the callback before the window closes, so a caller
                // sharing one handler can tell prompts apart.
                OnOKClick(sender, e, mParam);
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

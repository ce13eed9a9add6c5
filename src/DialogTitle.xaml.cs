using System.Windows;
using System.Windows.Controls;

namespace com.evritra.shareitsd
{
    /// <summary>
    /// A dialog's title bar: the program's name and a close button.
    /// </summary>
    public partial class DialogTitle : UserControl
    {
        public delegate void ClickEvent(object sender, RoutedEventArgs e);
        public ClickEvent OnCloseClick;

        public DialogTitle()
        {
            InitializeComponent();
            TextBlockTitle.Text = Properties.Resources.AppName;
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            if (OnCloseClick != null)
            {
                OnCloseClick(sender, e);
            }
        }
    }
}

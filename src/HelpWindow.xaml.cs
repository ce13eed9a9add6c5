/*
 * Help dialog without standard window chrome: pressing the left button anywhere drags it, and the
 * custom title control's close button closes it.
 */
using System.Windows;

namespace com.evritra.shareitsd
{
    /// <summary>
    /// HelpWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HelpWindow : Window
    {
        public HelpWindow()
        {
            InitializeComponent();
            // DragMove works only while the left button is down, and this handler is tied to that
            // press.
            MouseLeftButtonDown += DragMoveEvent;
            DlgTitle.OnCloseClick = BtnClose_Click;
        }
        private void DragMoveEvent(object sender, RoutedEventArgs e)
        {
            DragMove();
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}

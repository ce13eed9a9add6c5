/*
 * Title-bar user control whose four private click handlers pass each click on to a delegate that
 * the host assigns. Each handler checks its delegate for null and, if one is set, calls it with
 * the original sender and event args. A handler with no delegate assigned does nothing.
 */
using System.Windows;
using System.Windows.Controls;
namespace com.evritra.shareitsd
{
    /// <summary>
    /// TitlePanel.xaml 的交互逻辑
    /// </summary>
    public partial class TitlePanel : UserControl
    {
        public delegate void ClickEvent(object sender, RoutedEventArgs e);
        /// <summary>
        /// These are public delegate fields, not events. Assigning with = replaces any earlier
        /// handler, and outside code can also invoke them directly.
        /// </summary>
        public ClickEvent OnHelpButtonClick;
        public ClickEvent OnMinButtonClick;
        public ClickEvent OnCloseButtonClick;
        public ClickEvent OnSettingButtonClick;

        public TitlePanel()
        {
            InitializeComponent();
        }


        private void BtnHelp_Click(object sender, RoutedEventArgs e)
        {
            if (OnHelpButtonClick != null)
            {
                OnHelpButtonClick(sender, e);
            }
        }

        private void BtnSettings_Click(object sender, RoutedEventArgs e)
        {
            if (OnSettingButtonClick != null)
            {
                OnSettingButtonClick(sender, e);
            }
        }

        private void BtnMin_Click(object sender, RoutedEventArgs e)
        {
            if (OnMinButtonClick != null)
            {
                OnMinButtonClick(sender, e);
            }
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            if (OnCloseButtonClick != null)
            {
                OnCloseButtonClick(sender, e);
            }
        }
    }
}

/*
 * Lists the SD cards known to SDCardMgr as buttons and rebuilds the list every five seconds from a
 * timer. The timer thread refreshes the shared manager, then hands the UI rebuild to the page's
 * Dispatcher. If no cards are left, the page moves to NotFoundPage. Clicking a card opens
 * ConnectPage when a key is already saved for it, or PasswordPage when none is.
 */
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace com.evritra.shareitsd
{
    /// <summary>
    /// SDCardListPage.xaml 的交互逻辑
    /// </summary>
    public partial class SDCardListPage : ShareitSDPage
    {
        Timer mRefreshTimer;

        public SDCardListPage()
        {
            InitializeComponent();
            // The interval is in milliseconds, so this is 5000 ms. AutoReset makes the refresh
            // repeat until Unloaded turns it off.
            mRefreshTimer = new Timer(5 * 1000);
            mRefreshTimer.Elapsed += RefreshSDCardList;
            mRefreshTimer.AutoReset = true;
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            ShowSDCardList();
            mRefreshTimer.Enabled = true;
        }

        /// <summary>
        /// Elapsed runs on a thread-pool thread, so the scan happens here and only the UI rebuild
        /// is sent to the UI thread. Invoke blocks until that rebuild finishes.
        /// </summary>
        private void RefreshSDCardList(object source, ElapsedEventArgs e)
        {
            SDCardMgr.Instance.Refresh();
            this.Dispatcher.Invoke(new UpdateUIDelegate(ShowSDCardList));
        }

        delegate void UpdateUIDelegate();

        private void ShowSDCardList()
        {
            // With zero cards the method navigates away and returns, so the old buttons are not
            // rebuilt.
            if (SDCardMgr.Instance.Count == 0)
            {
                MainWindow mainWindow = ParentWindow as MainWindow;
                mainWindow.NavigatePage(new NotFoundPage());
                return;
            }

            SDCardList.Children.Clear();
            var sdCardList = SDCardMgr.Instance.SDCardList;

            Style btnStyle = FindResource("DefaultButtonStyle") as Style;
            Thickness normalMargin = new Thickness(0, 0, 0, 20);

            // This is declared outside the loop so that after the loop it points to the last
            // button added, or stays null when nothing was added.
            Button btn = null;
            // The timer thread's Refresh refills this same list under its lock.
            lock (sdCardList)
            {
                foreach (var sdCard in sdCardList)
                {
                    btn = new Button();
                    btn.Style = btnStyle;
                    btn.Content = sdCard.Name;
                    btn.Click += OnClickSDCard;
                    btn.Tag = sdCard;
                    btn.Margin = normalMargin;
                    SDCardList.Children.Add(btn);
                }
            }

            // 去除最后一个SD卡项下方的空间
            if (btn != null)
            {
                btn.Margin = new Thickness(0, 0, 0, 0);
            }
        }

        private void OnClickSDCard(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            SDCard sdCard = btn.Tag as SDCard;
            if (sdCard != null)
            {
                ShareitSDComm.CommMod mod = ShareitSDComm.CommMod.Instance();
                string strShareitsdAPKey;
                MainWindow mainWindow = ParentWindow as MainWindow;

                // The lookup uses the card's name and its MAC as a string. A key found here
                // becomes the card's password, so the password page is skipped.
                if (mod.IsGivenShareitsdAPKeySaved(sdCard.Name, sdCard.MacAddress.ToString(), out strShareitsdAPKey))
                {
                    sdCard.Password = strShareitsdAPKey;
                    var connectPage = new ConnectPage();
                    connectPage.CurrentSDCard = sdCard;
                    mainWindow.NavigatePage(connectPage);
                }
                else
                {
                    var passwordPage = new PasswordPage();
                    passwordPage.CurrentSDCard = sdCard;
                    mainWindow.NavigatePage(passwordPage);
                }
            }
        }

        /// <summary>
        /// This stops the timer and releases it, so no later tick rebuilds a page that has been
        /// unloaded.
        /// </summary>
        private void ShareitSDPage_Unloaded(object sender, RoutedEventArgs e)
        {
            mRefreshTimer.Enabled = false;
            mRefreshTimer.Close();
        }
    }
}

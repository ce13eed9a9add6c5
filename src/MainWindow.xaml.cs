/*
 * Hosts the app's pages in one frame and switches them as the wireless connection changes. On
 * creation it asks CommMod whether a card's access point is already joined, then opens ConnectPage
 * or MainPage to match. It then subscribes to connection-state events, which lead through the
 * dispatcher to GoHome or NewConnection. After load, a version check runs on a pool thread; when a
 * newer build exists it shows a dialog whose button opens the returned link.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.Remoting.Messaging;

namespace com.evritra.shareitsd
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        private delegate bool AsyncCheckVersionDelegate();
        private delegate void NewVersionDelegate();
		private delegate void AsyncReconnectDelegate(SDCard sdCard);
        private delegate void NewConnectionDelegate();
        private delegate void GoHomeDelegate();

        private string mNewVersionURL;

        private Window mSettingsWindow;

        public MainWindow()
        {
            InitializeComponent();
            this.MouseLeftButtonDown += DragMoveEvent;
            WndTitle.OnHelpButtonClick += OnHelpButtonClick;
            WndTitle.OnCloseButtonClick += OnCloseButtonClick;
            WndTitle.OnMinButtonClick += OnMinButtonClick;
            WndTitle.OnSettingButtonClick += OnSettingButtonClick;

            SDCard actived = GetConnectedSDCard();
            if (actived != null)
            {
                SDCardMgr.Instance.ActivedSDCard = actived;

                ConnectPage connectPage = new ConnectPage();
                connectPage.CurrentSDCard = actived;
                connectPage.IsConnected = true;
                this.NavigatePage(connectPage);
            }
            else
            {
                MainPage mainPage = new MainPage();
                this.NavigatePage(mainPage);
            }            

            ShareitSDComm.CommMod comm = ShareitSDComm.CommMod.Instance();
            comm.OnWlanConnStateChange += WlanConnStateChange;
            comm.MonitorWlanConnState(true);
        }

        private void DragMoveEvent(object sender, RoutedEventArgs e)
		{
			this.DragMove();
		}

		private void OnMinButtonClick(object sender, RoutedEventArgs e)
		{
			this.WindowState = WindowState.Minimized;
		}

		private void OnCloseButtonClick(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

        private void OnSettingButtonClick(object sender, RoutedEventArgs e)
        {
            // A new settings window is made only when none exists or the last one has closed,
            // since a closed window's IsVisible is false.
            if(mSettingsWindow==null || !mSettingsWindow.IsVisible)
            {
                mSettingsWindow = new SettingsWindow();
                mSettingsWindow.Owner = this;
                mSettingsWindow.Topmost = true;
                mSettingsWindow.Show();
            }
        }

		private void OnHelpButtonClick(object sender, RoutedEventArgs e)
		{
            ShareitSDComm.CommMod comm = ShareitSDComm.CommMod.Instance();
            if (comm != null)
            {
                comm.LaunchHelp("");
            }
		}

        private void OnUpdateClick(object sender, RoutedEventArgs e)
        {
            Uri updateUri;
            // Only an absolute http or https address is passed to Process.Start, so any other
            // value of mNewVersionURL, including null, does nothing.
            if (Uri.TryCreate(mNewVersionURL, UriKind.Absolute, out updateUri) &&
                (updateUri.Scheme == Uri.UriSchemeHttp || updateUri.Scheme == Uri.UriSchemeHttps))
            {
                System.Diagnostics.Process.Start(updateUri.AbsoluteUri);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            AsyncCheckVersionDelegate dlg = BeginCheckVersion;
            // BeginInvoke runs the check on a thread-pool thread, and CheckVersionCompleted is
            // called on that thread, so it must go back to the dispatcher before touching UI.
            dlg.BeginInvoke(new AsyncCallback(CheckVersionCompleted), null);        
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ShareitSDComm.CommMod comm = ShareitSDComm.CommMod.Instance();
            // Turns off the monitoring that the constructor turned on.
            comm.MonitorWlanConnState(false);
        }

        public Page CurrentPage { get; set; }

        public bool DoNotGoHome { get; set; }

        public void NavigatePage(ShareitSDPage page)
        {
            // Page switches go through here so the page knows its window and CurrentPage, which
            // GoHome and NewConnection test, matches the frame.
            page.ParentWindow = this;
            this.CurrentPage = page;
            this.ShareitContent.Navigate(page);
        }

        /// <summary>
        /// Navigate returns before the page left is journaled, so the Frame journal is cleared
        /// here, once the navigation is done, and Back can never return to an earlier page.
        /// </summary>
        private void ShareitContent_Navigated(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            while(this.ShareitContent.CanGoBack)
            {
                this.ShareitContent.RemoveBackEntry();
            }
        }

        private void ShowNewVersionDialog()
        {            
            MessageDialog.ShowMessage(this, "", Properties.Resources.Msg_NewVersion,OnUpdateClick);
        }

        private SDCard GetConnectedSDCard()
        {
            SDCard activedSDCard = null;
            ShareitSDComm.CommMod comm = ShareitSDComm.CommMod.Instance();
            string ssid;
            string bssid;
            string ip;

            // bssid is parsed into the card's MAC. The password is set only when a key for this
            // SSID and BSSID was saved; otherwise it is left unset here.
            if (comm.IsConnectedToShareitSD(out ssid, out bssid, out ip))
            {
                System.Net.NetworkInformation.PhysicalAddress mac = System.Net.NetworkInformation.PhysicalAddress.Parse(bssid);
                activedSDCard = new SDCard(ssid, mac);
                string key;

                if(comm.IsGivenShareitsdAPKeySaved(ssid, bssid, out key))
                {
                    activedSDCard.Password = key;
                }
                
            }
            return activedSDCard;
        }

        private bool BeginCheckVersion()
        {
            ShareitSDComm.CommMod comm = ShareitSDComm.CommMod.Instance();
            // Runs on the pool thread and writes mNewVersionURL through the out parameter, which
            // OnUpdateClick later reads on the UI thread.
            return comm.IsNewerVersionAvailable(out mNewVersionURL);
        }

        private void CheckVersionCompleted(IAsyncResult result)
        {
            AsyncResult ares = (AsyncResult)result;
            AsyncCheckVersionDelegate dlg = (AsyncCheckVersionDelegate)ares.AsyncDelegate;

            bool hasNewVersion = dlg.EndInvoke(ares);
            if (hasNewVersion)
            {
                this.Dispatcher.Invoke(new NewVersionDelegate(this.ShowNewVersionDialog));
            }
        }

        private void GoHome()
        {
            // The active card is cleared on every disconnect, even when no navigation follows.
            SDCardMgr.Instance.ActivedSDCard = null;
            if (CurrentPage is MainPage)
            {
                return;
            }
            else if (DoNotGoHome)
            {
                // DoNotGoHome works as a one-shot flag. SettingsWindow sets it before showing a
                // reconnecting ConnectPage, so one disconnect notification is absorbed here and
                // then the flag resets.
                DoNotGoHome = false;
                return;
            }
            MainPage pageHome = new MainPage();
            NavigatePage(pageHome);
        }

        private void NewConnection()
        {
            // An open ConnectPage is told the connection succeeded rather than being replaced.
            // From any other page a fresh connected ConnectPage opens, but only if the joined
            // network is a card's.
            if (CurrentPage is ConnectPage)
			{
                ConnectPage conPage = CurrentPage as ConnectPage;
                conPage.NotifyConnectSuccess();
			}
			else
			{
                SDCard connectedCard = GetConnectedSDCard();
                if (connectedCard != null)
                {
                    SDCardMgr.Instance.ActivedSDCard = connectedCard;

                    ConnectPage connectPage = new ConnectPage();
                    connectPage.CurrentSDCard = connectedCard;
                    connectPage.IsConnected = true;
                    this.NavigatePage(connectPage);
                }
			}
        }

        private void WlanConnStateChange(int nNewState)
        {
            // State 0 is treated as disconnected and any other value as connected. Invoke runs the
            // handler on the window's dispatcher, where navigation happens, and blocks the caller
            // until it finishes.
            if (nNewState == 0)
            {
                this.Dispatcher.Invoke(new GoHomeDelegate(GoHome));
            }
            else
            {
                this.Dispatcher.Invoke(new NewConnectionDelegate(NewConnection));
            }

        }

    }
}

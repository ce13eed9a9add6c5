/*
 * Connects the PC to a card on a worker thread and reports the state on the UI thread. Page_Loaded
 * starts BeginConnect through the delegate's BeginInvoke when IsConnected is false.
 * ConnectCompleted runs on a pool thread and sends only a failed result back through the
 * Dispatcher. A true result changes nothing here: the label reads Connected only after MainWindow
 * calls NotifyConnectSuccess.
 */
using System;
using System.Windows;
using System.Runtime.Remoting.Messaging;

namespace com.evritra.shareitsd
{
    /// <summary>
    /// Connects the PC to CurrentSDCard unless IsConnected, and shows whether it is connected.
    /// MainWindow calls NotifyConnectSuccess when the Wi-Fi link comes up.
    /// </summary>
    public partial class ConnectPage : ShareitSDPage
    {
        /// <summary>
        /// Matches BeginConnect, so that BeginInvoke can run it off the UI thread and EndInvoke can
        /// return its bool.
        /// </summary>
        private delegate bool AsyncConnectDelegate(SDCard sdCard);
        private delegate void ConnectFailedDelegate();

        public ConnectPage()
        {
            InitializeComponent();
        }

        public SDCard CurrentSDCard { get; set; }

        public bool IsConnected { get; set; }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // CurrentSDCard must be set before the page loads, as PasswordPage does when it
            // creates this page.
            TextBlockSDCardName.Text = CurrentSDCard.Name;
            ShowState();
            if (!IsConnected)
            {
                AsyncConnectDelegate dlg = BeginConnect;
                dlg.BeginInvoke(CurrentSDCard, new AsyncCallback(ConnectCompleted), null);
            }
        }

        public void NotifyConnectSuccess()
        {
            IsConnected = true;
            SDCardMgr.Instance.ActivedSDCard = CurrentSDCard;
            ShowState();
        }

        private void ShowState()
        {
            TextBlockState.Text = IsConnected ? Properties.Resources.Connected : Properties.Resources.Connecting;
        }

        private bool BeginConnect(SDCard sdCard)
        {
            ShareitSDComm.CommMod comm = ShareitSDComm.CommMod.Instance();
            return comm.ConnectToShareitSD(sdCard.Name, sdCard.MacAddress.ToString(), sdCard.Password);
        }

        private void ConnectCompleted(IAsyncResult result)
        {
            AsyncResult ares = (AsyncResult)result;
            AsyncConnectDelegate dlg = (AsyncConnectDelegate)ares.AsyncDelegate;

            // EndInvoke gives BeginConnect's result, or rethrows on this pool thread any exception
            // BeginConnect threw.
            if (!dlg.EndInvoke(ares))
            {
                // Invoke blocks this pool thread until ShowConnectFailed has run on the UI thread,
                // which owns the page's controls.
                this.Dispatcher.Invoke(new ConnectFailedDelegate(ShowConnectFailed));
            }
        }

        /// <summary>
        /// Tells the user, then asks for the password again.
        /// </summary>
        private void ShowConnectFailed()
        {
            PromptWindow.ShowMessageDialog(ParentWindow, Properties.Resources.AppName, Properties.Resources.ConnectFailed, Properties.Resources.OK,
                HorizontalAlignment.Center);
            PasswordPage passwordPage = new PasswordPage();
            passwordPage.CurrentSDCard = CurrentSDCard;
            MainWindow mainWindow = ParentWindow as MainWindow;
            mainWindow.NavigatePage(passwordPage);
        }
    }
}

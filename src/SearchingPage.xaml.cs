/*
 * Runs the scan on a pool thread when the page loads, then goes back to the UI thread to show
 * SDCardListPage. BeginSearch asks CommMod to rescan and then has SDCardMgr refresh its list.
 * SearchCompleted waits for that work to end and then dispatches ShowSDCardList.
 */
using System;
using System.Windows;
using System.Runtime.Remoting.Messaging;

namespace com.evritra.shareitsd
{
    /// <summary>
    /// Scans for the cards off the UI thread, then shows the list, which goes on to NotFoundPage
    /// when there is none.
    /// </summary>
    public partial class SearchingPage : ShareitSDPage
    {
        private delegate void AsyncSearchDelegate();
        private delegate void ShowSDCardListDelegate();

        public SearchingPage()
        {
            InitializeComponent();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            AsyncSearchDelegate dlg = BeginSearch;
            dlg.BeginInvoke(new AsyncCallback(SearchCompleted), null);
        }

        private void BeginSearch()
        {
            ShareitSDComm.CommMod.Instance().ReScanAp();
            SDCardMgr.Instance.Refresh();
        }

        private void SearchCompleted(IAsyncResult result)
        {
            AsyncResult ares = (AsyncResult)result;
            AsyncSearchDelegate dlg = (AsyncSearchDelegate)ares.AsyncDelegate;

            // EndInvoke rethrows here any exception from BeginSearch, so a failed scan never
            // reaches ShowSDCardList.
            dlg.EndInvoke(ares);
            this.Dispatcher.Invoke(new ShowSDCardListDelegate(ShowSDCardList));
        }

        private void ShowSDCardList()
        {
            MainWindow mainWindow = ParentWindow as MainWindow;
            mainWindow.NavigatePage(new SDCardListPage());
        }
    }
}

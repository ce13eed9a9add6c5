/*
 * Offers a new scan, which replaces this page with a SearchingPage in MainWindow, or help in a
 * modal window.
 */
using System.Windows;

namespace com.evritra.shareitsd
{
    /// <summary>
    /// Shown when a scan finds no card.
    /// </summary>
    public partial class NotFoundPage : ShareitSDPage
    {
        public NotFoundPage()
        {
            InitializeComponent();
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            MainWindow mainWindow = ParentWindow as MainWindow;
            mainWindow.NavigatePage(new SearchingPage());
        }

        private void BtnHelp_Click(object sender, RoutedEventArgs e)
        {
            HelpWindow helpWindow = new HelpWindow();
            // With the owner set, the help window stays above the page's window.
            helpWindow.Owner = ParentWindow;
            helpWindow.ShowDialog();
        }
    }
}

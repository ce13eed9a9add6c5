using System.Windows;

namespace com.evritra.shareitsd
{
    /// <summary>
    /// The home page, shown while no card is connected.
    /// </summary>
    public partial class MainPage : ShareitSDPage
    {
        public MainPage()
        {
            InitializeComponent();
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            MainWindow mainWindow = ParentWindow as MainWindow;
            mainWindow.NavigatePage(new SearchingPage());
        }
    }
}

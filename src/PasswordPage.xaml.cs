using System.Windows;

namespace com.evritra.shareitsd
{
    /// <summary>
    /// Asks for the password of a card that has no saved key.
    /// </summary>
    public partial class PasswordPage : ShareitSDPage
    {
        public PasswordPage()
        {
            InitializeComponent();
        }

        public SDCard CurrentSDCard { get; set; }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            TextBlockSDCardName.Text = CurrentSDCard.Name;
        }

        /// <summary>
        /// A card takes no password shorter than 8 characters, as in SettingsWindow.OnChanged.
        /// </summary>
        private void OnChanged(object sender, RoutedEventArgs e)
        {
            BtnConnect.IsEnabled = PwdBoxPassword.Password.Length >= 8;
        }

        private void BtnConnect_Click(object sender, RoutedEventArgs e)
        {
            CurrentSDCard.Password = PwdBoxPassword.Password;
            ConnectPage connectPage = new ConnectPage();
            connectPage.CurrentSDCard = CurrentSDCard;
            connectPage.IsConnected = false;
            MainWindow mainWindow = ParentWindow as MainWindow;
            mainWindow.NavigatePage(connectPage);
        }
    }
}

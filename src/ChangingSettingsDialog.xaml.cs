using System.Windows;

namespace com.evritra.shareitsd
{
    /// <summary>
    /// Shown while the card takes its new settings; SettingsWindow closes it.
    /// </summary>
    public partial class ChangingSettingsDialog : Window
    {
        public ChangingSettingsDialog()
        {
            InitializeComponent();
        }
    }
}

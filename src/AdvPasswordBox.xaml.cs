using System.Windows.Controls;

namespace com.evritra.shareitsd
{
    /// <summary>
    /// A password box whose PasswordChanged event bubbles up to the page or window that holds it.
    /// </summary>
    public partial class AdvPasswordBox : UserControl
    {
        public AdvPasswordBox()
        {
            InitializeComponent();
        }

        public string Password
        {
            get { return PwdBox.Password; }
            set { PwdBox.Password = value; }
        }
    }
}

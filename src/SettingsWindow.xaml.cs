/*
 * Lets the user rename the active card's access point, change its password, or switch access
 * points. Saving runs ChangeSDSettings on a pool thread behind a modal progress dialog. On
 * success, UpdateUI switches access points and starts a second pool-thread search for the card
 * behind a modal success prompt. The search result decides whether the main window shows a
 * reconnecting ConnectPage or an error appears. mCurrentDlg holds whichever modal dialog is open,
 * so the completion callbacks can close it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;
using System.Runtime.Remoting.Messaging;

namespace com.evritra.shareitsd
{
    /// <summary>
    /// SettingsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SettingsWindow : Window
    {
        private delegate bool AsyncChangeSettingsDelegate(string name, string password);
        private delegate bool AsyncFindNewSDCardDelegate();
        private delegate void UpdateUIDelegate(bool successed);

        private SDCard mActivedSDCard;
        /// <summary>
        /// The success prompt's timeout clears this to stop the search loop early, and
        /// BeginFindSDCard sets it back to true each time it starts.
        /// </summary>
        private bool mContinueFind = true;
        private Window mCurrentDlg;
        /// <summary>
        /// BeginChangeSettings sets this when the saved name differs from the card's current one,
        /// and it switches BeginFindSDCard to its rescanning mode.
        /// </summary>
        private bool isNameChanged;

        public SettingsWindow()
        {
            this.InitializeComponent();
            this.MouseLeftButtonDown += DragMoveEvent;
            DlgTitle.OnCloseClick = BtnClose_Click;
        }

        private void DragMoveEvent(object sender, RoutedEventArgs e)
        {
            this.DragMove();
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void ReconnectTimeOut(Window dlg)
        {
            // Called through the success prompt's TimeOut. The search thread only sees the flag at
            // its next loop test, so a sleep already in progress still finishes.
            mContinueFind = false;
        }

        private void ReconnectSDCard(bool found)
        {
            if (mCurrentDlg.IsVisible)
                mCurrentDlg.Close();

            if (found)
            {
                // Owner must be a MainWindow. DoNotGoHome is set before navigating so the next
                // disconnect notification leaves the new ConnectPage in place.
                MainWindow parent = this.Owner as MainWindow;
                ConnectPage connectPage = new ConnectPage();
                connectPage.IsConnected = false;
                connectPage.CurrentSDCard = mActivedSDCard;
                parent.DoNotGoHome = true;
                parent.NavigatePage(connectPage);
                this.Close();
            }
            else
            {
                PromptWindow.ShowMessageDialog(this, Properties.Resources.AppName, Properties.Resources.ChangeError, Properties.Resources.OK, 
                    HorizontalAlignment.Left);
            }
        }

        /// <summary>
        /// Runs on a pool thread and decides whether the card is visible again under its current
        /// name and MAC. Without a rename it waits through six one-second ticks (the seventh
        /// increment breaks), or less if mContinueFind is cleared, then scans once. With a rename
        /// it sleeps six seconds first, then rescans up to five times with no pause between scans.
        /// </summary>
        private bool BeginFindSDCard()
        {
            bool found = false;
            bool multi = false;
            ShareitSDComm.CommMod comm = ShareitSDComm.CommMod.Instance();
            mContinueFind = true; 
            int second = 0;
            int i = 0;

            if(isNameChanged == true)
            {
                System.Diagnostics.Trace.WriteLine("Shareitsd BeginFindSDCard name is changing");
                //启动ap需要时间，等启动完成之后在扫描ap
                Thread.Sleep(6000);
            }

            while (mContinueFind)
            {
                // Each rename pass resets found and multi. found means an AP with the new name and
                // the card's MAC was seen; multi stays true only if no AP with that MAC still
                // shows another name. Only both together end the loop early; otherwise continue
                // skips the tick counter and sleep.
                if(isNameChanged == true) {
                    found = false;
                    multi = true;
                    // The counter is tested after the reset, so when five scans fail, the sixth
                    // pass breaks with found false.
                    if (++i > 5)
                    {
                        break;
                    }
                    comm.ReScanAp();
                    ShareitSDComm.WlanApSsidBssid[] ApList = comm.GetAllShareitsdAP();
                    if (ApList != null)
                    {
                        foreach (ShareitSDComm.WlanApSsidBssid item in ApList)
                        {
                            System.Diagnostics.Trace.WriteLine("Shareitsd Scan " + i + item.strSsid);
                            if (item.strSsid.Equals(mActivedSDCard.Name) && item.macAddr.ToString().Equals(mActivedSDCard.MacAddress.ToString()))
                            {
                                found = true;
                            }

                            if (item.macAddr.ToString().Equals(mActivedSDCard.MacAddress.ToString()) && !item.strSsid.Equals(mActivedSDCard.Name)) 
                            {
                                multi = false;
                            }
                        }
                    }
                    if(found == true && multi == true)
                    {
                        break;
                    }
                    else
                    {
                        continue;
                    }
                }

                if (++second > 6)
                {
                    break;
                }

                Thread.Sleep(1000);
            }

            //改名的情况
            if (isNameChanged == true) 
            { 
                // Example: if every scan still lists the card's MAC under the old name, multi is
                // false each time, five scans run, and the result is false. A scan showing only
                // the new name returns true.
                return (found==true) ? multi : false;
            }
            else //没改名的情况
            {
                // Without a rename there is one scan after the wait. It returns true on the first
                // AP matching both name and MAC text, and false on no match or a null list.
                ShareitSDComm.WlanApSsidBssid[] ApList = comm.GetAllShareitsdAP();
                if (ApList != null)
                {
                    foreach (ShareitSDComm.WlanApSsidBssid item in ApList)
                    {
                        if (item.strSsid.Equals(mActivedSDCard.Name) && item.macAddr.ToString().Equals(mActivedSDCard.MacAddress.ToString()))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        private void AsyncFindSDCardCompleted(IAsyncResult result)
        {
            AsyncResult ares = (AsyncResult)result;
            AsyncFindNewSDCardDelegate dlg = (AsyncFindNewSDCardDelegate)ares.AsyncDelegate;

            bool found = dlg.EndInvoke(ares);
            // Runs on the pool thread; Invoke hands the result to ReconnectSDCard on the
            // dispatcher and waits for it.
            Dispatcher.Invoke(new UpdateUIDelegate(ReconnectSDCard), found);
        }

        private void UpdateUI(bool successed)
        {
            // Closes the progress dialog opened by BtnSave_Click. mCurrentDlg then becomes the
            // success prompt, so ReconnectSDCard closes that one instead.
            mCurrentDlg.Close();
            mCurrentDlg = null;
            if (successed)
            {
                ChangeSuccessWindow prompt = new ChangeSuccessWindow();
                mCurrentDlg = prompt;
                prompt.Owner = this;
                prompt.TimeOut = ReconnectTimeOut;
                ShareitSDComm.CommMod comm = ShareitSDComm.CommMod.Instance();
                // The switch and the search start before ShowDialog, because ShowDialog blocks
                // here until the prompt closes while the dispatcher keeps running the search's
                // completion call.
                comm.SwitchAP();
                AsyncFindNewSDCardDelegate dlg = BeginFindSDCard;
                dlg.BeginInvoke(new AsyncCallback(AsyncFindSDCardCompleted), null);
                prompt.ShowDialog();
            }
            else
            {
                PromptWindow.ShowMessageDialog(this, Properties.Resources.AppName, Properties.Resources.ChangeFailed, Properties.Resources.OK,
                    HorizontalAlignment.Center);
            }
            // Reached only after the modal prompt or message closes, so Save stays disabled for
            // the whole exchange.
            BtnSave.IsEnabled = true;
        }

        private bool BeginChangeSettings(string name, string password)
        {
            try
            {
                ShareitSDComm.CommMod comm = ShareitSDComm.CommMod.Instance();
                bool result = comm.ChangeSDSettings(name, password);
                if (result)
                {
                    // The card name is stored as the fixed prefix plus the typed name.
                    // isNameChanged is raised only when that differs, so saving the same name with
                    // a new password takes the plain search path.
                    if (!mActivedSDCard.Name.Equals("shareit_" + name))
                    {
                        mActivedSDCard.Name = "shareit_" + name;
                        isNameChanged = true;
                    }
                    mActivedSDCard.Password = password;
                }
                return result;
            }
            catch (System.Exception ex)
            {
                // Any exception is written to the console and reported as failure, which UpdateUI
                // shows as the change-failed message.
                System.Console.WriteLine(ex.ToString());
            }
            return false;
        }

        private void ChangeSettingsCompleted(IAsyncResult result)
        {
            AsyncResult ares = (AsyncResult)result;
            AsyncChangeSettingsDelegate dlg = (AsyncChangeSettingsDelegate)ares.AsyncDelegate;

            bool successed = dlg.EndInvoke(ares);
            Dispatcher.Invoke(new UpdateUIDelegate(UpdateUI), successed);
        }

        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            BtnSave.IsEnabled = false;
            // The progress dialog exists before the work starts so ChangeSettingsCompleted can
            // close it. ShowDialog blocks this handler while the dispatcher still runs UpdateUI.
            mCurrentDlg = new ChangingSettingsDialog();
            mCurrentDlg.Owner = this;
            AsyncChangeSettingsDelegate dlg = BeginChangeSettings;
            dlg.BeginInvoke(TextBoxSDCardName.Text, PwdBoxNewPassword.Password, new AsyncCallback(ChangeSettingsCompleted), null);
            mCurrentDlg.ShowDialog();
        }

        private void OnChanged(object sender, RoutedEventArgs e)
        {
            // Save is enabled only when the name and both passwords are present, both passwords
            // have at least 8 characters, and they match exactly. For example, 7-character
            // passwords or a case difference keep it disabled.
            if (String.IsNullOrEmpty(PwdBoxNewPassword.Password) ||
                String.IsNullOrEmpty(PwdBoxConfirmPassword.Password) ||
                String.IsNullOrEmpty(TextBoxSDCardName.Text) ||
                PwdBoxNewPassword.Password.Length<8 ||
                PwdBoxConfirmPassword.Password.Length<8)
            {
                BtnSave.IsEnabled = false;
            }
            else
            {
                BtnSave.IsEnabled = PwdBoxNewPassword.Password.Equals(PwdBoxConfirmPassword.Password);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ShareitSDComm.CommMod comm = ShareitSDComm.CommMod.Instance();
            TextBlockVersionNum.Text = comm.GetShareitsdVersion();

            mActivedSDCard = SDCardMgr.Instance.ActivedSDCard;
            if (mActivedSDCard != null)
            {
                TextBlockSDCardName.Text = mActivedSDCard.Name;
                // Drops the first 8 characters (the prefix length) from the card name for editing;
                // a name shorter than that makes Remove throw.
                TextBoxSDCardName.Text = mActivedSDCard.Name.Remove(0, "shareit_".Length);
                PwdBoxNewPassword.Password = mActivedSDCard.Password;
                PwdBoxConfirmPassword.Password = mActivedSDCard.Password;
                BtnSwitch.IsEnabled = true;
                TextBoxSDCardName.IsEnabled = true;
                PwdBoxNewPassword.IsEnabled = true;
                PwdBoxConfirmPassword.IsEnabled = true;
                // Without a stored password the boxes start empty, so Save begins disabled.
                if (mActivedSDCard.Password == null || mActivedSDCard.Password.Length == 0)
                {
                    BtnSave.IsEnabled = false;
                }
                else
                {
                    BtnSave.IsEnabled = true;
                }
            }
            else
            {
                TextBlockSDCardName.Text = "";
                BtnSwitch.IsEnabled = false;
                TextBoxSDCardName.IsEnabled = false;
                PwdBoxNewPassword.IsEnabled = false;
                PwdBoxConfirmPassword.IsEnabled = false;
                BtnSave.IsEnabled = false;
            }           
        }

        private void BtnSwitch_Click(object sender, RoutedEventArgs e)
        {
            ShareitSDComm.CommMod comm = ShareitSDComm.CommMod.Instance();
            // Unlike ReconnectSDCard, this leaves DoNotGoHome unset, so a following disconnect
            // notification makes GoHome replace the searching page with MainPage.
            comm.SwitchAP();

            MainWindow parent = this.Owner as MainWindow;
            if (parent!=null)
            {
                parent.NavigatePage(new SearchingPage());
            }
            this.Close();
        }

        private bool IsValidChars(string text) // 检验字符合法性
        {
            if (String.IsNullOrEmpty(text))
            {
                return false;
            }
            foreach(char c in text)
            {
                if ((c >= '0' && c <= '9') ||
                    (c >= 'a' && c <= 'z') ||
                    (c >= 'A' && c <= 'Z'))
                {
                    continue;
                }
                return false;
            }
            return true;
        }

        private void TextBoxSDCardName_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                string text = (string)e.DataObject.GetData(typeof(String));

                if (!IsValidChars(text))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }
        private void TextBoxSDCardName_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !IsValidChars(e.Text); // 这里用IsValidChars来检验e.Text的合法化，如果合法则e.Handled = false;反之
            System.Console.WriteLine("PreviewTextInput:{0}-{1}",e.Handled,e.Text);
        }
        private void TextBoxSDCardName_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space is blocked at key level as well, since a WPF TextBox does not report a typed
            // space through PreviewTextInput.
            if(e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Owner must be a MainWindow; focus returns to it after settings close.
            MainWindow parent = this.Owner as MainWindow;
            parent.Activate();
        }
    }
}

/*
 * Keeps the application to one instance. Startup tries to create a named mutex held for the whole
 * run. If another process already made it, startup brings the window with the matching title
 * forward and shuts down; otherwise it shows the main window.
 */
using System;
using System.Windows;

namespace com.evritra.shareitsd
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {

        private const string MUTEX_NAME = "SHAREITSD_{C840DD70-2ADE-4104-B069-21DE6CAAA8CF}";
        private System.Threading.Mutex mInstanceMutex = null;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            if (IsRunning())
            {
                IntPtr wnd = Native.FindWindow(null, "ShareitSD");
                if (wnd != IntPtr.Zero)
                {
                    Native.SetForegroundWindow(wnd);
                }

                this.Shutdown();
            }
            else
            {
                this.MainWindow = new MainWindow();
                this.MainWindow.Show();
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            if (mInstanceMutex != null)
            {
                try
                {
                    // ReleaseMutex throws when this thread does not own the mutex. That is the
                    // case in a second instance, because initiallyOwned only takes effect when the
                    // mutex is created, and the empty catch absorbs it.
                    mInstanceMutex.ReleaseMutex();
                }
                catch
                {

                }
                finally
                {
                    mInstanceMutex.Close();
                    mInstanceMutex = null;
                }
            }
            base.OnExit(e);
        }

        private bool IsRunning()
        {
            bool createdNew = false;
            mInstanceMutex = new System.Threading.Mutex(true, MUTEX_NAME, out createdNew);
            return !createdNew;
        }
    }
}

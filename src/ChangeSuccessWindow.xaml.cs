/*
 * Shows a countdown from 35 that drops by one each second and, when it runs out, raises TimeOut
 * and closes the window. A System.Timers.Timer raises its ticks on a thread-pool thread, so each
 * tick hands the label update or the close back to the window's dispatcher. The timer starts when
 * the window loads and stops when it is closing.
 */
using System.Windows;
using System.Threading;
using System.Timers;
using System.Windows.Threading;

namespace com.evritra.shareitsd
{
    /// <summary>
    /// ChangeSuccessWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ChangeSuccessWindow : Window
    {
        // 事件定义
        public delegate void TimeOutDelegate(Window sender);
        /// <summary>
        /// Called on the timer thread, not the UI thread, just before the window closes, so a
        /// handler that touches UI must marshal the call itself.
        /// </summary>
        public TimeOutDelegate TimeOut;

        // Timer
        private System.Timers.Timer mRefreshTimer;
        //
        // 刷新计数
        private int mTickCount;
        //
        // 最大时间限制
        private static readonly int MaxTimes = 35;
        
        private delegate void UpdateUIDelegate();
        private UpdateUIDelegate mUpdateUIDelegate;

        public ChangeSuccessWindow()
        {
            InitializeComponent();

            mUpdateUIDelegate = new UpdateUIDelegate(UpdateUI);

            mRefreshTimer = new System.Timers.Timer(1000);
            mRefreshTimer.Elapsed += new ElapsedEventHandler(RefreshEstimatedTime);
            mRefreshTimer.AutoReset = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 启动计数器
            mRefreshTimer.Enabled = true;

            // On first load mTickCount is 0, so this shows 35.
            this.EstimatedTime.Text = string.Format("{0}",MaxTimes - mTickCount);  
        }

        private void UpdateUI()
        {
            this.EstimatedTime.Text = string.Format("{0}", MaxTimes - mTickCount);     
        }

        private delegate void CloseDelegate();
        private void CloseWindow()
        {
            this.Close();
        }
        private void RefreshEstimatedTime(object source, System.Timers.ElapsedEventArgs e)
        {
            // Pre-increment counts this tick first: tick 34 shows 1, and tick 35 reaches 35 >= 35
            // and closes, so 0 is never shown.
            if (++mTickCount >= MaxTimes)
            {
                // 通知父类超时
                if (TimeOut != null)
                {
                    TimeOut(this);
                }

                this.Dispatcher.Invoke(new CloseDelegate(CloseWindow));

                return;
            }
            
            // Invoke blocks the timer thread until the UI thread has updated the label.
            this.Dispatcher.Invoke(mUpdateUIDelegate);
        }

        /// <summary>
        /// Stops later ticks from trying to update or close a window that is already closing.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // 停止计时器
            mRefreshTimer.Enabled = false;
        }
    }
}

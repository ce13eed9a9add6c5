/*
 * Base page that adds only a settable host-window reference, which stays null until a caller
 * assigns it.
 */
using System.Windows;
using System.Windows.Controls;


namespace com.evritra.shareitsd
{
    public class ShareitSDPage : Page
    {
        ///////////////////////////////////////////////////////////////////////////
        // 获取窗体所属窗口
        // 描述：
        // 为了方便Page和主窗体之间的通讯，增加此函数
        //////////////////////////////////////////////////////////////////////////
        public System.Windows.Window ParentWindow { get; set; }
    }
}

/*
 * Supplies one shared FontFamily, built lazily from the FontFamily resource string on first read.
 * The setter replaces it, and setting null makes the next read rebuild it from the resource.
 */
using System.Windows.Media;
using System.Windows;

namespace com.evritra.shareitsd
{
    public static class StaticResource
    {
        static FontFamily GlobalAppFontFamily = null;
        public static FontFamily AppFontFamily
        {
            get
            {
                if(GlobalAppFontFamily==null)
                {
                    GlobalAppFontFamily = new FontFamily(Properties.Resources.FontFamily);
                }
                return GlobalAppFontFamily;
            }
            set
            {
                StaticResource.GlobalAppFontFamily = value;
            }
        }
    }
}

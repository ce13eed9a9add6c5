/*
 * Holds one SD card entry: the name and MAC address found by a scan, plus a password that is
 * filled in later from a saved key.
 */
using System.Net.NetworkInformation;

namespace com.evritra.shareitsd
{
    public class SDCard
    {
        string mName;
        PhysicalAddress mMACAddr;
        string mPassword;

        public SDCard()
        {
        }

        /// <summary>
        /// SDCardMgr.Refresh builds each card with the access point's SSID as the name.
        /// </summary>
        public SDCard(string name, PhysicalAddress mac = null)
        {
            this.Name = name;
            this.MacAddress = mac;
        }

        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        public PhysicalAddress MacAddress
        {
            get { return mMACAddr; }
            set { mMACAddr = value; }
        }

        public string Password
        {
            get { return mPassword; }
            set { mPassword = value; }
        }
    }
}

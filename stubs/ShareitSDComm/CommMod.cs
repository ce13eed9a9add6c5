// Stand-in for the ShareitSDComm library, which drives the PC's Wi-Fi adapter, the cards, the
// update server and the help viewer on Windows. Here the world around the PC is one text file,
// read at every call: the environment variable SHAREITSD_WORLD names it, else world.txt in the
// program's folder. The link and the saved keys are kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;

namespace ShareitSDComm
{
    /// <summary>
    /// One access point of a scan.
    /// </summary>
    public class WlanApSsidBssid
    {
        public string strSsid;
        public PhysicalAddress macAddr;
    }

    public class CommMod
    {
        /// <summary>
        /// 1 when the link comes up, 0 when it goes down.
        /// </summary>
        public delegate void WlanConnStateChangeDelegate(int nNewState);
        public event WlanConnStateChangeDelegate OnWlanConnStateChange;

        private const string SHAREITSD_PREFIX = "shareit_";
        private static readonly object INSTANCE_LOCK = new object();
        private static CommMod INSTANCE = null;

        private readonly object mSyncRoot = new object();
        private readonly Dictionary<string, string> mSavedKeys = new Dictionary<string, string>();
        private string mLinkSsid;
        private PhysicalAddress mLinkMac;
        private bool mMonitoring;

        public static CommMod Instance()
        {
            lock (INSTANCE_LOCK)
            {
                if (INSTANCE == null)
                {
                    INSTANCE = new CommMod();
                }
                return INSTANCE;
            }
        }

        private CommMod()
        {
            List<string[]> world = ReadWorld();
            if (world == null)
            {
                return;
            }
            foreach (string[] words in world)
            {
                if (IsAccessPoint(words) && words.Length > 3 && words[3] == "connected")
                {
                    mLinkSsid = words[0];
                    mLinkMac = PhysicalAddress.Parse(words[1]);
                    mSavedKeys[KeyOf(mLinkSsid, mLinkMac)] = words[2];
                }
            }
        }

        public WlanApSsidBssid[] GetAllShareitsdAP()
        {
            List<string[]> world = ReadWorld();
            if (world == null)
            {
                return null;
            }
            List<WlanApSsidBssid> apList = new List<WlanApSsidBssid>();
            foreach (string[] words in world)
            {
                if (IsAccessPoint(words) && words[0].StartsWith(SHAREITSD_PREFIX))
                {
                    WlanApSsidBssid ap = new WlanApSsidBssid();
                    ap.strSsid = words[0];
                    ap.macAddr = PhysicalAddress.Parse(words[1]);
                    apList.Add(ap);
                }
            }
            return apList.ToArray();
        }

        /// <summary>
        /// The file is read at every call, so each call already is a fresh scan.
        /// </summary>
        public void ReScanAp()
        {
        }

        public bool IsConnectedToShareitSD(out string ssid, out string bssid, out string ip)
        {
            lock (mSyncRoot)
            {
                bool onCard = mLinkSsid != null && mLinkSsid.StartsWith(SHAREITSD_PREFIX);
                ssid = onCard ? mLinkSsid : null;
                bssid = onCard ? mLinkMac.ToString() : null;
                ip = onCard ? IPAddress.Loopback.ToString() : null;
                return onCard;
            }
        }

        public bool ConnectToShareitSD(string ssid, string bssid, string key)
        {
            Disconnect();
            PhysicalAddress mac = PhysicalAddress.Parse(bssid);
            List<string[]> world = ReadWorld();
            if (world == null)
            {
                return false;
            }
            foreach (string[] words in world)
            {
                if (IsAccessPoint(words) && words[0] == ssid && words[2] == key &&
                    PhysicalAddress.Parse(words[1]).Equals(mac))
                {
                    lock (mSyncRoot)
                    {
                        mLinkSsid = ssid;
                        mLinkMac = mac;
                        mSavedKeys[KeyOf(ssid, mac)] = key;
                    }
                    RaiseWlanConnStateChange(1);
                    return true;
                }
            }
            return false;
        }

        public bool IsGivenShareitsdAPKeySaved(string ssid, string bssid, out string key)
        {
            lock (mSyncRoot)
            {
                return mSavedKeys.TryGetValue(KeyOf(ssid, PhysicalAddress.Parse(bssid)), out key);
            }
        }

        public void SwitchAP()
        {
            Disconnect();
        }

        /// <summary>
        /// The connected card takes SSID "shareit_" + name and the new key; its line in the file
        /// keeps its BSSID, so the next scan shows it under the new name.
        /// </summary>
        public bool ChangeSDSettings(string name, string password)
        {
            string ssid;
            PhysicalAddress mac;
            lock (mSyncRoot)
            {
                if (mLinkSsid == null || !mLinkSsid.StartsWith(SHAREITSD_PREFIX))
                {
                    return false;
                }
                ssid = mLinkSsid;
                mac = mLinkMac;
            }
            try
            {
                string path = WorldPath();
                string[] lines = File.ReadAllLines(path);
                bool found = false;
                for (int i = 0; i < lines.Length; i++)
                {
                    string[] words = Words(lines[i]);
                    if (IsAccessPoint(words) && words[0] == ssid && PhysicalAddress.Parse(words[1]).Equals(mac))
                    {
                        words[0] = SHAREITSD_PREFIX + name;
                        words[2] = password;
                        lines[i] = String.Join(" ", words);
                        found = true;
                    }
                }
                File.WriteAllLines(path, lines);
                return found;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        public void MonitorWlanConnState(bool bMonitor)
        {
            lock (mSyncRoot)
            {
                mMonitoring = bMonitor;
            }
        }

        public string GetShareitsdVersion()
        {
            return Assembly.GetEntryAssembly().GetName().Version.ToString();
        }

        /// <summary>
        /// The file's "update VERSION URL" line is the update server's answer.
        /// </summary>
        public bool IsNewerVersionAvailable(out string url)
        {
            url = null;
            List<string[]> world = ReadWorld();
            if (world == null)
            {
                return false;
            }
            Version current = new Version(GetShareitsdVersion());
            foreach (string[] words in world)
            {
                Version offered;
                if (words.Length >= 3 && words[0] == "update" && Version.TryParse(words[1], out offered) && offered > current)
                {
                    url = words[2];
                    return true;
                }
            }
            return false;
        }

        public void LaunchHelp(string topic)
        {
            System.Diagnostics.Trace.WriteLine("Shareitsd help " + topic);
        }

        private void Disconnect()
        {
            lock (mSyncRoot)
            {
                if (mLinkSsid == null)
                {
                    return;
                }
                mLinkSsid = null;
                mLinkMac = null;
            }
            RaiseWlanConnStateChange(0);
        }

        private void RaiseWlanConnStateChange(int nNewState)
        {
            WlanConnStateChangeDelegate handler;
            lock (mSyncRoot)
            {
                handler = mMonitoring ? OnWlanConnStateChange : null;
            }
            if (handler != null)
            {
                handler(nNewState);
            }
        }

        private static string KeyOf(string ssid, PhysicalAddress mac)
        {
            return ssid + " " + mac.ToString();
        }

        private static string WorldPath()
        {
            string path = Environment.GetEnvironmentVariable("SHAREITSD_WORLD");
            return String.IsNullOrEmpty(path) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "world.txt") : path;
        }

        /// <summary>
        /// The words of a line; none for a blank line or a comment.
        /// </summary>
        private static string[] Words(string line)
        {
            string trimmed = line.Trim();
            if (trimmed.Length == 0 || trimmed.StartsWith("#"))
            {
                return new string[0];
            }
            return trimmed.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        }

        private static bool IsAccessPoint(string[] words)
        {
            return words.Length >= 3 && words[0] != "update";
        }

        /// <summary>
        /// The file's lines as words, or null when it can't be read, as when there is no adapter.
        /// </summary>
        private static List<string[]> ReadWorld()
        {
            string[] lines;
            try
            {
                lines = File.ReadAllLines(WorldPath());
            }
            catch (IOException)
            {
                return null;
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
            List<string[]> world = new List<string[]>();
            foreach (string line in lines)
            {
                string[] words = Words(line);
                if (words.Length > 0)
                {
                    world.Add(words);
                }
            }
            return world;
        }
    }
}

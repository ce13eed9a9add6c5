/*
 * Keeps one shared, lazily created list of SD cards, built from the access points that CommMod
 * reports. The list object itself is the lock. Refresh holds it while clearing and refilling, and
 * readers such as SDCardListPage take the same lock while they iterate. A null scan result leaves
 * the previous list in place. ActivedSDCard holds a card reference with no locking.
 */
using System;
using System.Collections.Generic;

namespace com.evritra.shareitsd
{
    public class SDCardMgr
    {
        private static SDCardMgr INSTANCE = null;
        private static object syncRoot = new Object();

        public static SDCardMgr Instance
        {
            get
            {
                // Double-checked locking creates at most one instance, and the lock is taken only
                // while INSTANCE is still null.
                if (INSTANCE == null)
                {
                    lock (syncRoot)
                    {
                        if (INSTANCE == null)
                            INSTANCE = new SDCardMgr();
                    }
                }

                return INSTANCE;
            }
        }

        private List<SDCard> mSDCardList = new List<SDCard>();

        public List<SDCard> SDCardList
        {
            get
            {
                // The lock covers only returning the reference. Callers get the live list and must
                // lock it themselves while they read it.
                lock (mSDCardList)
                {
                    return mSDCardList;
                }
            }
        }

        /// <summary>
        /// Add and Clear take no lock themselves and are called only from Refresh while it holds
        /// the list lock.
        /// </summary>
        private void Add(SDCard sdCard)
        {
            this.mSDCardList.Add(sdCard);
            System.Diagnostics.Trace.WriteLine("Shareitsd SDCardMgr add [" + sdCard.Name + "] [" + sdCard.MacAddress.ToString() + "] " + System.Threading.Thread.CurrentThread.ManagedThreadId);
        }

        public int Count
        {
            get
            {
                lock (mSDCardList)
                {
                    return mSDCardList.Count;
                }
            }
        }

        private void Clear()
        {
            this.mSDCardList.Clear();
        }

        /// <summary>
        /// 刷新SD卡列表
        /// </summary>
        public void Refresh()
        {
            ShareitSDComm.CommMod mod = ShareitSDComm.CommMod.Instance();
            var sAPList = mod.GetAllShareitsdAP();
            if (sAPList != null)
            {
                lock (mSDCardList)
                {
                    // Clearing and refilling inside one lock means a reader never sees a
                    // half-built list. A scan that returns an empty list still empties the card
                    // list.
                    Clear();
                    foreach (var sAP in sAPList)
                    {
                        Add(new SDCard(sAP.strSsid, sAP.macAddr));
                        System.Diagnostics.Trace.WriteLine("Shareitsd SDCardMgr refresh [" + sAP.strSsid + "] [" + sAP.macAddr.ToString() + "]");
                    }
                }
            }
        }

        private SDCard mActivedSDCard;
        public SDCard ActivedSDCard
        {
            get
            {
                return mActivedSDCard;
            }
            set
            {
                mActivedSDCard = value;
            }
        }
    }
}

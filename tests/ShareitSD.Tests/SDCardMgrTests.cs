/*
 * Checks SDCardMgr.Refresh against a world file written to a new temporary folder for each test.
 * The constructor points SHAREITSD_WORLD at that file and writes a comment, two card lines and a
 * connected home network. It then refreshes the shared SDCardMgr, so each test starts from the
 * same two-card list. Dispose deletes the folder.
 */
using System;
using System.IO;
using System.Net.NetworkInformation;
using com.evritra.shareitsd;
using Xunit;

namespace ShareitSD.Tests
{
    /// <summary>
    /// The search job as SDCardListPage runs it: SDCardMgr.Refresh over the stand-in's world file.
    /// </summary>
    public class SDCardMgrTests : IDisposable
    {
        /// <summary>
        /// The tests expect the two shareit_ lines to become cards, and the home network and the
        /// comment line to be left out.
        /// </summary>
        private static readonly string[] TwoCardsAndAHomeNetwork =
        {
            "# the cards around the PC",
            "shareit_Camera 00-11-22-33-44-01 camera1234",
            "HomeNetwork 00-11-22-33-44-10 homekey1234 connected",
            "shareit_Holiday 00-11-22-33-44-02 holiday1234",
        };

        private readonly string mFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        private readonly string mWorldPath;

        public SDCardMgrTests()
        {
            mWorldPath = Path.Combine(mFolder, "world.txt");
            // This is set before the first Refresh so that the scan reads this test's file. It
            // stays set for the rest of the process.
            Environment.SetEnvironmentVariable("SHAREITSD_WORLD", mWorldPath);
            File.WriteAllLines(mWorldPath, TwoCardsAndAHomeNetwork);
            SDCardMgr.Instance.Refresh();
        }

        public void Dispose()
        {
            Directory.Delete(mFolder, true);
        }

        [Fact]
        public void Refresh_lists_the_cards_in_file_order()
        {
            Assert.Equal(2, SDCardMgr.Instance.Count);
            SDCard first = SDCardMgr.Instance.SDCardList[0];
            SDCard second = SDCardMgr.Instance.SDCardList[1];
            Assert.Equal("shareit_Camera", first.Name);
            Assert.Equal(PhysicalAddress.Parse("00-11-22-33-44-01"), first.MacAddress);
            Assert.Equal("shareit_Holiday", second.Name);
            Assert.Equal(PhysicalAddress.Parse("00-11-22-33-44-02"), second.MacAddress);
        }

        [Fact]
        public void Refresh_with_no_card_around_empties_the_list()
        {
            File.WriteAllLines(mWorldPath, new[] { "HomeNetwork 00-11-22-33-44-10 homekey1234 connected" });

            SDCardMgr.Instance.Refresh();

            Assert.Equal(0, SDCardMgr.Instance.Count);
        }

        [Fact]
        public void Refresh_that_cannot_scan_keeps_the_list()
        {
            // With no file the scan cannot run, and the tests expect the two cards from the
            // constructor's refresh to stay.
            File.Delete(mWorldPath);

            SDCardMgr.Instance.Refresh();

            Assert.Equal(2, SDCardMgr.Instance.Count);
        }
    }
}

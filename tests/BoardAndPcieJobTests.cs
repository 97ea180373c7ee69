/*
 * Checks the board, BIOS and PCIe getters of PCIeUSBInfo against small device tree files written
 * with TreeFile.Use, with one INI section per node keyed by its instance id. Each PCIe test
 * selects a card by a display name or an instance id and compares each getter with that card's
 * values. The cases cover two cards that share one device id, a card with missing values, and a
 * name that matches no card after a successful selection.
 */
using TorraRio;
using Xunit;

namespace Tests
{
    /// <summary>Jobs 3 and 4: the board and BIOS, then a PCIe device.</summary>
    public class BoardAndPcieJobTests
    {
        /// <summary>
        /// Device id shared by every card; Card appends a backslash and the instance suffix, so a
        /// section key reads like CardId\4&amp;1A2B3C4D&amp;0&amp;0008.
        /// </summary>
        private const string CardId = @"PCI\VEN_1234&DEV_0001&SUBSYS_00011234&REV_01";

        /// <summary>A card with the given instance suffix and values.</summary>
        private static string Card(string suffix, string values)
        {
            return "[" + CardId + "\\" + suffix + "]\n" + values + "\n";
        }

        [Fact]
        public void ReportsTheBoardAndBios()
        {
            // The leading '#' line is an INI comment and is skipped, so [BaseBoard] supplies just
            // these four keys.
            TreeFile.Use("# sample\n[BaseBoard]\nManufacturer=Contoso Ltd.\nProduct=X570-SAMPLE\nVersion=Rev 1.xx\nBiosVersion=2801\n");

            Assert.Equal("X570-SAMPLE", PCIeUSBInfo.GetBaseBoardName());
            Assert.Equal("Rev 1.xx", PCIeUSBInfo.GetBaseBoardVersion());
            Assert.Equal("Contoso Ltd.", PCIeUSBInfo.GetBaseBoardManufacturer());
            Assert.Equal("2801", PCIeUSBInfo.GetBiosVersion());
        }

        [Fact]
        public void TheDisplayNameOfTheSecondOfTwoIdenticalCardsSelectsIt()
        {
            // Both cards share CardId and Name and differ only in their suffix and values, so the
            // device id alone cannot pick one; only the display name's segment 4&5e6f7a8b&0&0010
            // points at the second card.
            TreeFile.Use(Card("4&1A2B3C4D&0&0008", "Name=Capture Card\nCurrentLinkSpeed=2.5 GT/s\nMaxLinkSpeed=5.0 GT/s\nCurrentLinkWidth=1\nMaxLinkWidth=4\nLocationPaths=PCIROOT(0)#PCI(1C00)#PCI(0000)\nDriverVersion=1.2.3.4")
                + Card("4&5E6F7A8B&0&0010", "Name=Capture Card\nCurrentLinkSpeed=8.0 GT/s\nMaxLinkSpeed=16.0 GT/s\nCurrentLinkWidth=4\nMaxLinkWidth=8\nLocationPaths=PCIROOT(0)#PCI(1C04)#PCI(0000)\nDriverVersion=1.2.3.5"));

            Assert.True(PCIeUSBInfo.SetPcieDevice(@"@device:pnp:\\?\pci#ven_1234&dev_0001&subsys_00011234&rev_01#4&5e6f7a8b&0&0010#{65e8773d-8f56-11d0-a3b9-00a0c9223196}\{9b365890-165f-11d0-a195-0020afd156e4}"));
            Assert.Equal("Capture Card", PCIeUSBInfo.GetPcieName());
            Assert.Equal(CardId + @"\4&5E6F7A8B&0&0010", PCIeUSBInfo.GetPcieInstanceId());
            // Speed and width are expected as current / max, with width prefixed by x: 8.0 GT/s
            // and 16.0 GT/s give "8.0 GT/s / 16.0 GT/s", and 4 and 8 give "x4 / x8".
            Assert.Equal("8.0 GT/s / 16.0 GT/s", PCIeUSBInfo.GetPcieLinkSpeed());
            Assert.Equal("x4 / x8", PCIeUSBInfo.GetPcieLinkWidth());
            Assert.Equal("PCIROOT(0)#PCI(1C04)#PCI(0000)", PCIeUSBInfo.GetPcieLocationPath());
            Assert.Equal("1.2.3.5", PCIeUSBInfo.GetPcieDriverVersion());
        }

        [Fact]
        public void ACardWithOnlyADescriptionAndNoMaxSpeedIsNamedByItAndHasNoSpeed()
        {
            // Without Name the card is expected to be named by DeviceDesc, and with no
            // MaxLinkSpeed the speed is expected blank rather than showing the current speed
            // alone.
            TreeFile.Use(Card("4&1A2B3C4D&0&0008", "DeviceDesc=PCIe Capture Device\nCurrentLinkSpeed=8.0 GT/s"));

            // A bare instance id is accepted as the display name.
            Assert.True(PCIeUSBInfo.SetPcieDevice(CardId + @"\4&1A2B3C4D&0&0008"));
            Assert.Equal("PCIe Capture Device", PCIeUSBInfo.GetPcieName());
            Assert.Equal("", PCIeUSBInfo.GetPcieLinkSpeed());
        }

        [Fact]
        public void ADisplayNameOfNoCardLeavesEveryValueBlank()
        {
            TreeFile.Use(Card("4&1A2B3C4D&0&0008", "Name=Capture Card\nCurrentLinkSpeed=8.0 GT/s\nMaxLinkSpeed=8.0 GT/s\nCurrentLinkWidth=4\nMaxLinkWidth=4\nLocationPaths=PCIROOT(0)#PCI(1C00)#PCI(0000)\nDriverVersion=1.2.3.4"));
            // A card is selected first, so the blanks below show that a miss clears the earlier
            // selection rather than never having set it.
            Assert.True(PCIeUSBInfo.SetPcieDevice(CardId + @"\4&1A2B3C4D&0&0008"));

            Assert.False(PCIeUSBInfo.SetPcieDevice(CardId + @"\4&99999999&0&0018"));
            Assert.Equal("", PCIeUSBInfo.GetPcieName());
            Assert.Equal("", PCIeUSBInfo.GetPcieInstanceId());
            Assert.Equal("", PCIeUSBInfo.GetPcieLinkSpeed());
            Assert.Equal("", PCIeUSBInfo.GetPcieLinkWidth());
            Assert.Equal("", PCIeUSBInfo.GetPcieLocationPath());
            Assert.Equal("", PCIeUSBInfo.GetPcieDriverVersion());
        }
    }
}

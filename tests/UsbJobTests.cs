/*
 * Checks USB enumeration and controller lookup in PCIeUSBInfo against device tree files in which a
 * capture device hangs below a root hub, and the hub hangs below a PCI host controller. Each test
 * writes a tree, refreshes, selects the device by a display name and compares the controller
 * getters with the controller's section. The cases cover fallbacks for a blank name and maker, the
 * USB 3.0 test on the programming interface, a device added after enumeration, and misses that
 * keep the earlier controller.
 */
using TorraRio;
using Xunit;

namespace Tests
{
    /// <summary>Jobs 1 and 2: enumerate USB, then the controller a USB device hangs off.</summary>
    public class UsbJobTests
    {
        /// <summary>
        /// Lowercased and stripped of "\", "#", "_" and "&amp;", this name contains
        /// "usbvid1234pidabcdmi0071f0e2d3c00000", the capture device key stripped the same way;
        /// GetDeviceInfByDisplayName in UsbInfoLibrary matches names that way.
        /// </summary>
        private const string DeviceName = @"@device:pnp:\\?\usb#vid_1234&pid_abcd&mi_00#7&1f0e2d3c&0&0000#{65e8773d-8f56-11d0-a3b9-00a0c9223196}\global";

        private const string ControllerId = @"PCI\VEN_8086&DEV_A36D&SUBSYS_86941043&REV_10\3&11583659&0&A0";

        /// <summary>A controller with the given values, a root hub under it and the capture device under the hub.</summary>
        private static string Tree(string controllerId, string controllerValues)
        {
            // Parent keys chain the device to the hub and the hub to the controller; the hub has
            // no CompatibleIds, so the walk in GetParentController passes it and stops at the
            // controller.
            return "[" + controllerId + "]\n" + controllerValues + "\n"
                + "[USB\\ROOT_HUB30\\4&2F2B6A0D&0&0]\nParent=" + controllerId + "\n"
                + "[USB\\VID_1234&PID_ABCD&MI_00\\7&1F0E2D3C&0&0000]\nParent=USB\\ROOT_HUB30\\4&2F2B6A0D&0&0\n";
        }

        [Fact]
        public void ReportsTheXhciControllerOfTheDevice()
        {
            // CC_0C0330 is host controller class 0C03 with programming interface 30, which is at
            // least 0x30, so USB 3.0 is expected to be reported true.
            TreeFile.Use(Tree(ControllerId, "Name=USB 3.1 eXtensible Host Controller\nDeviceDesc=USB xHCI Compliant Host Controller\nManufacturer=Generic USB xHCI Host Controller\n"
                + "DriverVersion=10.0.19041.3636\nDriverDate=6-21-2006\nCompatibleIds=PCI\\VEN_8086&CC_0C0330 PCI\\CC_0C03"));

            Assert.True(PCIeUSBInfo.RefreshAVerUsbInfo());
            Assert.True(PCIeUSBInfo.SetUsbDevice(DeviceName));
            Assert.Equal("USB 3.1 eXtensible Host Controller", PCIeUSBInfo.GetUsbControllerName());
            Assert.True(PCIeUSBInfo.IsUsbControllerSupportUsb30());
            Assert.Equal("10.0.19041.3636", PCIeUSBInfo.GetUsbControllerDriverVersion());
            Assert.Equal("6-21-2006", PCIeUSBInfo.GetUsbControllerDriverDate());
            Assert.Equal("Generic USB xHCI Host Controller", PCIeUSBInfo.GetUsbControllerManufacturer());
            Assert.Equal(ControllerId, PCIeUSBInfo.GetUsbControllerId());
        }

        /// <summary>
        /// With Manufacturer blank, each vendor id is expected to map to the given maker, and the
        /// unlisted ABCD to "".
        /// </summary>
        [Theory]
        [InlineData("8086", "Intel")]
        [InlineData("1B21", "ASMedia")]
        [InlineData("1033", "Renesas")]
        [InlineData("ABCD", "")]
        public void ABlankControllerIsNamedByItsDescriptionAndMakerByItsVendorId(string vendorId, string manufacturer)
        {
            // Name and Manufacturer are present but empty, so the expected name comes from
            // DeviceDesc and the maker from the VEN_ part of the controller id.
            TreeFile.Use(Tree(@"PCI\VEN_" + vendorId + @"&DEV_0001&SUBSYS_00000000&REV_00\4&1&0&E5", "Name=\nManufacturer=\nDeviceDesc=Standard USB Host Controller\nCompatibleIds=PCI\\CC_0C0330"));

            Assert.True(PCIeUSBInfo.RefreshAVerUsbInfo());
            Assert.True(PCIeUSBInfo.SetUsbDevice(DeviceName));
            Assert.Equal("Standard USB Host Controller", PCIeUSBInfo.GetUsbControllerName());
            Assert.Equal(manufacturer, PCIeUSBInfo.GetUsbControllerManufacturer());
        }

        [Theory]
        [InlineData(@"PCI\CC_0C0320", false)]
        [InlineData(@"PCI\CC_0C0340 PCI\CC_0C03", true)]
        public void OnlyXhciAndAboveSupportUsb30(string compatibleIds, bool usb30)
        {
            TreeFile.Use(Tree(ControllerId, "CompatibleIds=" + compatibleIds));

            Assert.True(PCIeUSBInfo.RefreshAVerUsbInfo());
            Assert.True(PCIeUSBInfo.SetUsbDevice(DeviceName));
            Assert.Equal(usb30, PCIeUSBInfo.IsUsbControllerSupportUsb30());
        }

        [Fact]
        public void FindsADeviceAddedAfterTheLastEnumeration()
        {
            // At enumeration the tree holds only the controller, and the device is written
            // afterwards, yet the test expects SetUsbDevice to find it.
            TreeFile.Use("[" + ControllerId + "]\nCompatibleIds=PCI\\CC_0C0330\n");
            Assert.True(PCIeUSBInfo.RefreshAVerUsbInfo());
            TreeFile.Use(Tree(ControllerId, "CompatibleIds=PCI\\CC_0C0330"));

            Assert.True(PCIeUSBInfo.SetUsbDevice(DeviceName));
            Assert.Equal(ControllerId, PCIeUSBInfo.GetUsbControllerId());
        }

        [Fact]
        public void AMissKeepsThePreviousController()
        {
            TreeFile.Use(Tree(ControllerId, "CompatibleIds=PCI\\CC_0C0330"));
            Assert.True(PCIeUSBInfo.RefreshAVerUsbInfo());
            Assert.True(PCIeUSBInfo.SetUsbDevice(DeviceName));

            // A device absent from the tree and an empty name both return false, and the
            // controller selected before stays in place after each of them.
            Assert.False(PCIeUSBInfo.SetUsbDevice(@"@device:pnp:\\?\usb#vid_9999&pid_0001#5&1&0&1#{65e8773d-8f56-11d0-a3b9-00a0c9223196}\global"));
            Assert.Equal(ControllerId, PCIeUSBInfo.GetUsbControllerId());
            Assert.False(PCIeUSBInfo.SetUsbDevice(""));
            Assert.Equal(ControllerId, PCIeUSBInfo.GetUsbControllerId());
        }
    }
}

// Stand-in for the UsbInfoDll library: finds USB devices and their host controllers in the device tree.
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Configuration;
using NativeUsbLib;
using Stubs;

namespace UsbInfoDll
{
    /// <summary>USB devices and controllers of the device tree, as enumerated by the last Refresh.</summary>
    public class UsbInfoLibrary
    {
        /// <summary>USB host controller class 0C03 and its programming interface</summary>
        private static readonly Regex UsbHostControllerClass = new Regex("CC_0C03([0-9A-F]{2})", RegexOptions.IgnoreCase);

        /// <summary>The device tree as of the last Refresh</summary>
        private IConfiguration Tree;

        /// <summary>Enumerates the device tree.</summary>
        public UsbInfoLibrary()
        {
            Refresh();
        }

        /// <summary>Enumerates the device tree again and keeps it for the lookups.</summary>
        public void Refresh()
        {
            Tree = DeviceTree.Read();
        }

        /// <summary>The node whose instance id stands in the display name, both stripped of "\", "#", "_" and "&amp;"; null when there is none.</summary>
        public Device GetDeviceInfByDisplayName(string DisplayName)
        {
            string compareString = Strip(DisplayName);
            IConfigurationSection node = Tree.GetChildren().FirstOrDefault(x => compareString.Contains(Strip(x.Key)));
            return node == null ? null : new Device(node);
        }

        /// <summary>The first node above the device that is a USB host controller; null when there is none.</summary>
        public UsbController GetParentController(Device oDevice)
        {
            string id = oDevice.Parent;
            while (!string.IsNullOrEmpty(id))
            {
                IConfigurationSection node = Tree.GetSection(id);
                if (UsbHostControllerClass.IsMatch(DeviceTree.Value(node, "CompatibleIds")))
                {
                    return new UsbController(node);
                }
                id = node["Parent"];
            }
            return null;
        }

        /// <summary>True when the controller's programming interface is 30 (xHCI) or above.</summary>
        public bool IsControllerSupportUsb30Upper(UsbController oController)
        {
            string programmingInterface = UsbHostControllerClass.Match(oController.CompatibleIds).Groups[1].Value;
            return int.Parse(programmingInterface, NumberStyles.HexNumber) >= 0x30;
        }

        /// <summary>The device's instance id</summary>
        public string GetID(Device oDevice)
        {
            return oDevice.InstanceId;
        }

        /// <summary>Lowercases the text and strips it of "\", "#", "_" and "&amp;".</summary>
        private static string Strip(string text)
        {
            return text.Replace("\\", "").Replace("#", "").Replace("_", "").Replace("&", "").ToLower();
        }
    }
}

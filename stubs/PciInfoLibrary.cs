// Stand-in for the PciInfoLibrary library: board, BIOS and PCI device nodes from the device tree.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Configuration;
using Stubs;

namespace PciInfoLibrary
{
    /// <summary>Board, BIOS and PCI device information, read afresh from the device tree on every call.</summary>
    public class PciLibrary
    {
        /// <summary>The pci segment of a display name or instance id and the device id after it</summary>
        private static readonly Regex PciDeviceId = new Regex(@"(?:^|[\\#])pci[\\#]([^\\#]+)", RegexOptions.IgnoreCase);

        /// <summary>Mainboard values</summary>
        public class BaseBoardInfo
        {
            /// <summary>Product name</summary>
            public string strProductName { get; set; }

            /// <summary>Version</summary>
            public string strVersion { get; set; }

            /// <summary>Manufacturer</summary>
            public string strManufacturer { get; set; }
        }

        /// <summary>Values of a PCI device node</summary>
        public class DeviceNodeInfo
        {
            /// <summary>Instance id</summary>
            public string InstanceId { get; set; }

            /// <summary>Friendly name</summary>
            public string Name { get; set; }

            /// <summary>Device description</summary>
            public string DeviceDesc { get; set; }

            /// <summary>Current link speed</summary>
            public string PciDevice_CurrentLinkSpeed { get; set; }

            /// <summary>Maximum link speed</summary>
            public string PciDevice_MaxLinkSpeed { get; set; }

            /// <summary>Current link width</summary>
            public string PciDevice_CurrentLinkWidth { get; set; }

            /// <summary>Maximum link width</summary>
            public string PciDevice_MaxLinkWidth { get; set; }

            /// <summary>Location paths</summary>
            public string LocationPaths { get; set; }

            /// <summary>Driver version</summary>
            public string Device_DriverVersion { get; set; }
        }

        /// <summary>The mainboard's product name, version and manufacturer</summary>
        public BaseBoardInfo GetBaseBoard()
        {
            IConfigurationSection board = DeviceTree.Read().GetSection("BaseBoard");
            return new BaseBoardInfo
            {
                strProductName = DeviceTree.Value(board, "Product"),
                strVersion = DeviceTree.Value(board, "Version"),
                strManufacturer = DeviceTree.Value(board, "Manufacturer"),
            };
        }

        /// <summary>The BIOS version</summary>
        public string GetBiosVersion()
        {
            return DeviceTree.Value(DeviceTree.Read().GetSection("BaseBoard"), "BiosVersion");
        }

        /// <summary>The PCI device id in a display name, e.g. PCI\VEN_8086&amp;DEV_A36D&amp;SUBSYS_86941043&amp;REV_10; "" when there is none.</summary>
        public string GetID(string DisplayName)
        {
            Match match = PciDeviceId.Match(DisplayName);
            return match.Success ? ("PCI\\" + match.Groups[1].Value).ToUpper() : "";
        }

        /// <summary>Every node whose instance id starts with the device id</summary>
        public List<DeviceNodeInfo> GetPciInfoByPnpId(string PnpId)
        {
            return DeviceTree.Read().GetChildren()
                .Where(x => x.Key.StartsWith(PnpId + "\\", StringComparison.OrdinalIgnoreCase))
                .Select(x => new DeviceNodeInfo
                {
                    InstanceId = x.Key,
                    Name = DeviceTree.Value(x, "Name"),
                    DeviceDesc = DeviceTree.Value(x, "DeviceDesc"),
                    PciDevice_CurrentLinkSpeed = DeviceTree.Value(x, "CurrentLinkSpeed"),
                    PciDevice_MaxLinkSpeed = DeviceTree.Value(x, "MaxLinkSpeed"),
                    PciDevice_CurrentLinkWidth = DeviceTree.Value(x, "CurrentLinkWidth"),
                    PciDevice_MaxLinkWidth = DeviceTree.Value(x, "MaxLinkWidth"),
                    LocationPaths = DeviceTree.Value(x, "LocationPaths"),
                    Device_DriverVersion = DeviceTree.Value(x, "DriverVersion"),
                })
                .ToList();
        }
    }
}

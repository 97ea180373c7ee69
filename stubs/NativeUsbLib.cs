// Stand-in for the NativeUsbLib library: a device node as the device tree reports it.
using Microsoft.Extensions.Configuration;
using Stubs;

namespace NativeUsbLib
{
    /// <summary>A device node of the device tree.</summary>
    public class Device
    {
        /// <summary>Copies the values of a node of the device tree.</summary>
        internal Device(IConfigurationSection node)
        {
            InstanceId = node.Key;
            Parent = DeviceTree.Value(node, "Parent");
            CompatibleIds = DeviceTree.Value(node, "CompatibleIds");
            Name = DeviceTree.Value(node, "Name");
            DeviceDescription = DeviceTree.Value(node, "DeviceDesc");
            DriverVersion = DeviceTree.Value(node, "DriverVersion");
            DriverDate = DeviceTree.Value(node, "DriverDate");
            Manufacturer = DeviceTree.Value(node, "Manufacturer");
        }

        /// <summary>Instance id, e.g. PCI\VEN_8086&amp;DEV_A36D&amp;SUBSYS_86941043&amp;REV_10\3&amp;11583659&amp;0&amp;A0</summary>
        internal string InstanceId { get; }

        /// <summary>Instance id of the node above this one</summary>
        internal string Parent { get; }

        /// <summary>Compatible ids, which hold the device class</summary>
        internal string CompatibleIds { get; }

        /// <summary>Friendly name</summary>
        public string Name { get; }

        /// <summary>Device description</summary>
        public string DeviceDescription { get; }

        /// <summary>Driver version</summary>
        public string DriverVersion { get; }

        /// <summary>Driver date</summary>
        public string DriverDate { get; }

        /// <summary>Manufacturer</summary>
        public string Manufacturer { get; }
    }

    /// <summary>A USB host controller node.</summary>
    public class UsbController : Device
    {
        /// <summary>Copies the values of a node of the device tree.</summary>
        internal UsbController(IConfigurationSection node) : base(node)
        {
        }
    }
}

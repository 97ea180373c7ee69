// Stand-in for the machine's device tree and SMBIOS, which the real libraries ask Windows for:
// a plain INI text file whose path the environment variable DEVICE_TREE names.
using System;
using System.IO;
using Microsoft.Extensions.Configuration;

namespace Stubs
{
    /// <summary>
    /// Reads the device tree file. Each section is one device node named by its instance id,
    /// except [BaseBoard], which holds the board and BIOS values.
    /// </summary>
    internal static class DeviceTree
    {
        /// <summary>Reads the file named by DEVICE_TREE; an empty tree when it is unset or missing.</summary>
        public static IConfiguration Read()
        {
            string path = Environment.GetEnvironmentVariable("DEVICE_TREE");
            if (!File.Exists(path))
            {
                return new ConfigurationBuilder().Build();
            }
            using (Stream stream = File.OpenRead(path))
            {
                return new ConfigurationBuilder().AddIniStream(stream).Build();
            }
        }

        /// <summary>The value of a node's key, or "" when the node has no such key.</summary>
        public static string Value(IConfigurationSection node, string key)
        {
            return node[key] ?? "";
        }
    }
}

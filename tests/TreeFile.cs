using System;
using System.IO;
using Xunit;

// PCIeUSBInfo keeps its state in static fields, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Writes a device tree file for one test and points DEVICE_TREE at it.</summary>
    internal static class TreeFile
    {
        /// <summary>Writes the tree and points DEVICE_TREE at it.</summary>
        public static void Use(string tree)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, tree);
            Environment.SetEnvironmentVariable("DEVICE_TREE", path);
        }
    }
}

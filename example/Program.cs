/*
 * Prints the result of each public PCIeUSBInfo call once, for a USB display name and a PCIe
 * display name taken from the command line. The USB controller getters follow SetUsbDevice, and
 * the PCIe getters follow SetPcieDevice. The board and BIOS getters sit between the two selections
 * and take no name.
 */
using System;
using TorraRio;

namespace Example
{
    /// <summary>
    /// Prints each public call of PCIeUSBInfo with what it returned, in the order a caller uses them.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // It needs exactly two arguments, the USB name first and the PCIe name second; any
            // other count prints the usage to stderr and exits with 2, and 0 is returned only
            // after every call has printed.
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: Example <USB display name> <PCIe display name>");
                return 2;
            }

            // Enumerates USB before the device lookup; it prints the returned flag, which the
            // tests expect to be true.
            Console.WriteLine("RefreshAVerUsbInfo: " + PCIeUSBInfo.RefreshAVerUsbInfo());
            // Selects the USB device whose controller the next six getters report; the tests
            // expect a name that matches no device to print False and to keep the earlier
            // controller.
            Console.WriteLine("SetUsbDevice: " + PCIeUSBInfo.SetUsbDevice(args[0]));
            Console.WriteLine("GetUsbControllerName: " + PCIeUSBInfo.GetUsbControllerName());
            Console.WriteLine("IsUsbControllerSupportUsb30: " + PCIeUSBInfo.IsUsbControllerSupportUsb30());
            Console.WriteLine("GetUsbControllerDriverVersion: " + PCIeUSBInfo.GetUsbControllerDriverVersion());
            Console.WriteLine("GetUsbControllerDriverDate: " + PCIeUSBInfo.GetUsbControllerDriverDate());
            Console.WriteLine("GetUsbControllerManufacturer: " + PCIeUSBInfo.GetUsbControllerManufacturer());
            Console.WriteLine("GetUsbControllerId: " + PCIeUSBInfo.GetUsbControllerId());
            Console.WriteLine("GetBaseBoardName: " + PCIeUSBInfo.GetBaseBoardName());
            Console.WriteLine("GetBaseBoardVersion: " + PCIeUSBInfo.GetBaseBoardVersion());
            Console.WriteLine("GetBaseBoardManufacturer: " + PCIeUSBInfo.GetBaseBoardManufacturer());
            Console.WriteLine("GetBiosVersion: " + PCIeUSBInfo.GetBiosVersion());
            // Selects the PCIe device for the six getters below; the tests expect a name that
            // matches no card to print False and to leave all six blank.
            Console.WriteLine("SetPcieDevice: " + PCIeUSBInfo.SetPcieDevice(args[1]));
            Console.WriteLine("GetPcieName: " + PCIeUSBInfo.GetPcieName());
            Console.WriteLine("GetPcieInstanceId: " + PCIeUSBInfo.GetPcieInstanceId());
            Console.WriteLine("GetPcieLinkSpeed: " + PCIeUSBInfo.GetPcieLinkSpeed());
            Console.WriteLine("GetPcieLinkWidth: " + PCIeUSBInfo.GetPcieLinkWidth());
            Console.WriteLine("GetPcieLocationPath: " + PCIeUSBInfo.GetPcieLocationPath());
            Console.WriteLine("GetPcieDriverVersion: " + PCIeUSBInfo.GetPcieDriverVersion());
            return 0;
        }
    }
}

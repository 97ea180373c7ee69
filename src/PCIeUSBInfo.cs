/*
 * Reports facts about one selected USB device's host controller, one selected PCIe device and the
 * motherboard, using a USB information library and a PCI information library behind static
 * methods. A caller first picks a device with SetUsbDevice or SetPcieDevice, which store the match
 * in private static fields. The getters then read those fields and return an empty string or false
 * when nothing usable is stored. Every method catches all exceptions and returns its default, so a
 * failure looks the same to a caller as missing data. All state is shared process-wide, so a later
 * selection changes what every getter reports.
 */
using PciInfoLibrary;
using System;
using System.Collections.Generic;
using System.Linq;
using UsbInfoDll;

namespace TorraRio
{
    /// <summary>
    /// All members are static, so any instances built with the public constructor share the same
    /// selections and library objects. Both library objects are created by static field
    /// initializers before the type is first used. The board information starts as an empty object
    /// and is filled lazily by the board getters.
    /// </summary>
    public class PCIeUSBInfo
    {
        /// <summary>
        /// Has nothing to set up, since every member is static.
        /// </summary>
        public PCIeUSBInfo()
        {

        }

        /// <summary> 刷新USB控制器訊息</summary>
        public static bool RefreshAVerUsbInfo()
        {
            // Result becomes true only when Refresh returns without throwing. The stored device
            // and controller are left alone, so a selection made by an earlier SetUsbDevice call
            // survives the refresh.
            bool Result = false;
            try
            {
                oUsbInfoControl.Refresh();
                Result = true;
            }
            catch (Exception)
            {
            }
            return Result;
        }

        /// <summary> 設定USB裝置Display Name</summary>
        public static bool SetUsbDevice(string DisplayName)
        {
            bool Result = false;
            try
            {
                // Get it from DisplayName string
                NativeUsbLib.Device oDevice = oUsbInfoControl.GetDeviceInfByDisplayName(DisplayName);
                // The lookup is tried once against the library's current data and, only if that
                // fails, once more after a Refresh. A device plugged in since the last refresh can
                // still be found, while an already known device costs no refresh.
                if (oDevice == null)
                {
                    // If not, refresh USB information   
                    oUsbInfoControl.Refresh();

                    // Try again
                    oDevice = oUsbInfoControl.GetDeviceInfByDisplayName(DisplayName);
                    if (oDevice == null)
                    {
                        // Returning here leaves CurrentUsbDevice and CurrentUsbController
                        // unchanged, so the getters keep reporting the previous selection.
                        return false;
                    }
                }

                // Set to current USB device
                CurrentUsbDevice = oDevice;

                if (CurrentUsbDevice == null)
                {
                    return false;
                }

                // Get Controller information
                CurrentUsbController = oUsbInfoControl.GetParentController(oDevice);

                // The device is stored before its controller is looked up. If no parent controller
                // is found, the device field holds the new device while the controller field is
                // null, and every controller getter then returns its empty default.
                if (CurrentUsbController == null)
                {
                    return false;
                }

                Result = true;
            }
            catch (Exception)
            {
            }
            return Result;
        }

        /// <summary> USB裝置 : 所屬控制器名稱</summary>
        public static string GetUsbControllerName()
        {
            string Result = "";
            try
            {
                // Both fields are checked because SetUsbDevice can leave a device stored with no
                // controller.
                if (CurrentUsbDevice == null)
                {
                    return "";
                }
                if (CurrentUsbController == null)
                {
                    return "";
                }

                // Determine name
                if (string.IsNullOrWhiteSpace(CurrentUsbController.Name))
                {
                    // A blank Name falls back to DeviceDescription, which is returned as is, even
                    // when it is blank as well.
                    Result = CurrentUsbController.DeviceDescription;
                }
                else
                {
                    Result = CurrentUsbController.Name;
                }
            }
            catch (Exception)
            {
            }
            return Result;
        }

        /// <summary> USB裝置 : 所屬控制器是否支援USB3.0或以上</summary> 
        public static bool IsUsbControllerSupportUsb30()
        {
            // The stored controller is cast with as, so a controller that is not a
            // NativeUsbLib.UsbController reaches IsControllerSupportUsb30Upper as null. Any
            // exception from that call yields false.
            bool Result = false;
            try
            {
                if (CurrentUsbDevice == null)
                {
                    return false;
                }
                if (CurrentUsbController == null)
                {
                    return false;
                }

                // Is Controller Support USB30
                Result = oUsbInfoControl.IsControllerSupportUsb30Upper(CurrentUsbController as NativeUsbLib.UsbController);
            }
            catch (Exception)
            {
            }
            return Result;
        }

        /// <summary> USB裝置 : 所屬控制器驅動程式版本</summary> 
        public static string GetUsbControllerDriverVersion()
        {
            string Result = "";
            try
            {
                // Returns DriverVersion exactly as the controller reports it. The result is empty
                // when no device or controller is stored.
                if (CurrentUsbDevice == null)
                {
                    return "";
                }
                if (CurrentUsbController == null)
                {
                    return "";
                }

                // Driver Version
                Result = CurrentUsbController.DriverVersion;
            }
            catch (Exception)
            {
            }
            return Result;
        }

        /// <summary> USB裝置 : 所屬控制器驅動程式日期</summary> 
        public static string GetUsbControllerDriverDate()
        {
            string Result = "";
            try
            {
                // Same guards as the driver version getter. DriverDate is passed through as the
                // library's string, with no parsing or reformatting.
                if (CurrentUsbDevice == null)
                {
                    return "";
                }
                if (CurrentUsbController == null)
                {
                    return "";
                }

                // Driver Date
                Result = CurrentUsbController.DriverDate;
            }
            catch (Exception)
            {
            }
            return Result;
        }

        /// <summary> USB裝置 : 所屬控制器製造商</summary> 
        public static string GetUsbControllerManufacturer()
        {
            string Result = "";
            try
            {
                if (CurrentUsbDevice == null)
                {
                    return "";
                }
                if (CurrentUsbController == null)
                {
                    return "";
                }

                // The controller's own Manufacturer wins. Only when it is blank is the vendor
                // derived from the controller's id through GetUsbManufacturer, and the result
                // stays empty when the id is blank or its vendor is not listed there.
                if (!string.IsNullOrWhiteSpace(CurrentUsbController.Manufacturer))
                {
                    Result = CurrentUsbController.Manufacturer;
                }
                else
                {
                    // Determine manufacturer from controller ID
                    string ID = oUsbInfoControl.GetID(CurrentUsbController);
                    if (!string.IsNullOrWhiteSpace(ID))
                    {
                        Result = GetUsbManufacturer(ID);
                    }
                }
            }
            catch (Exception)
            {
            }
            return Result;
        }

        /// <summary> USB裝置 : 所屬控制器ID</summary> 
        public static string GetUsbControllerId()
        {
            string Result = "";
            try
            {
                if (CurrentUsbDevice == null)
                {
                    return "";
                }
                if (CurrentUsbController == null)
                {
                    return "";
                }

                // Get controller device id 
                string ID = oUsbInfoControl.GetID(CurrentUsbController);
                // When the library gives no id, DeviceDescription is returned instead, so a caller
                // may receive a description rather than an id.
                if (string.IsNullOrWhiteSpace(ID))
                {
                    Result = CurrentUsbController.DeviceDescription;
                }
                else
                {
                    Result = ID;
                }
            }
            catch (Exception)
            {
            }
            return Result;
        }

        /// <summary> PCI裝置 : 主機板型號</summary> 
        public static string GetBaseBoardName()
        {
            string Result = "";
            try
            {
                // Board data is fetched only when the field this getter needs is blank, so calls
                // after a successful fetch skip the library. Because a fetch replaces the whole
                // object, a board that never reports a product name causes a new fetch on every
                // call.
                if (oPciLibrary == null)
                {
                    return "";
                }
                if (string.IsNullOrWhiteSpace(oBaseBoardInfo.strProductName))
                {
                    oBaseBoardInfo = oPciLibrary.GetBaseBoard();
                }
                Result = oBaseBoardInfo.strProductName;
            }
            catch (Exception)
            {
            }
            return Result;
        }
        /// <summary> PCI裝置 : 主機板版本</summary> 
        public static string GetBaseBoardVersion()
        {
            string Result = "";
            try
            {
                if (oPciLibrary == null)
                {
                    return "";
                }
                // Uses the same lazy fetch as GetBaseBoardName, keyed on strVersion. A fetch here
                // also replaces the name and manufacturer that the other board getters read.
                if (string.IsNullOrWhiteSpace(oBaseBoardInfo.strVersion))
                {
                    oBaseBoardInfo = oPciLibrary.GetBaseBoard();
                }
                Result = oBaseBoardInfo.strVersion;
            }
            catch (Exception)
            {
            }
            return Result;
        }

        /// <summary> PCI裝置 : 主機板製造商</summary> 
        public static string GetBaseBoardManufacturer()
        {
            string Result = "";
            try
            {
                if (oPciLibrary == null)
                {
                    return "";
                }
                // Uses the same lazy fetch, keyed on strManufacturer.
                if (string.IsNullOrWhiteSpace(oBaseBoardInfo.strManufacturer))
                {
                    oBaseBoardInfo = oPciLibrary.GetBaseBoard();
                }
                Result = oBaseBoardInfo.strManufacturer;
            }
            catch (Exception)
            {
            }
            return Result;
        }

        /// <summary> PCI裝置 : 主機板BIOS版本</summary> 
        public static string GetBiosVersion()
        {
            string Result = "";
            try
            {
                // Unlike the board fields, the BIOS version is not cached, so each call asks the
                // library again.
                if (oPciLibrary == null)
                {
                    return "";
                }
                Result = oPciLibrary.GetBiosVersion();
            }
            catch (Exception)
            {
            }
            return Result;
        }

        /// <summary> 設定PCIe裝置</summary> 
        public static bool SetPcieDevice(string DisplayName)
        {
            bool Result = false;
            try
            {
                // The display name is turned into a PnP id, and every node returned for that id is
                // a candidate. The stripped comparison below then picks one of them by instance
                // id.
                string ID = oPciLibrary.GetID(DisplayName);
                List<PciLibrary.DeviceNodeInfo> nodeInfolist = oPciLibrary.GetPciInfoByPnpId(ID);

                // Compare String ( Remove "\\"、"#"、"_"、"&" )
                string compareString = DisplayName.Replace("\\", "").Replace("#", "").Replace("_", "").Replace("&", "").ToLower();
                // Both sides are lowercased and stripped of "\", "#", "_" and "&" so that an
                // instance id matches even when the display name spells its separators
                // differently. For example, "PCI\VEN_ABCD&DEV_0001\3&11" becomes
                // "pcivenabcddev0001311", and the first node whose stripped id is contained in it
                // wins.
                CurrentDevicePcieInfo = nodeInfolist
                    .FirstOrDefault(x => !string.IsNullOrWhiteSpace(x.InstanceId) && compareString.Contains(x.InstanceId.Replace("\\", "").Replace("#", "").Replace("_", "").Replace("&", "").ToLower()));

                // CurrentDevicePcieInfo is assigned before this check, so a call that finds no
                // usable node still replaces the earlier selection. Success requires the chosen
                // node to carry a Name or a DeviceDesc. Any exception along the way leaves the
                // result false.
                if (!string.IsNullOrWhiteSpace(CurrentDevicePcieInfo.Name) || !string.IsNullOrWhiteSpace(CurrentDevicePcieInfo.DeviceDesc))
                {
                    Result = true;
                }
            }
            catch (Exception)
            {
            }
            return Result;
        }

        /// <summary> PCIe裝置 : Name/顯示名稱</summary> 
        public static string GetPcieName()
        {
            string Result = "";
            try
            {
                // Name is preferred, with DeviceDesc used when Name is blank. This is the same
                // pair that SetPcieDevice tests to report success, so a successful selection
                // always yields a non-blank name here.
                if (!string.IsNullOrWhiteSpace(CurrentDevicePcieInfo.Name))
                {
                    Result = CurrentDevicePcieInfo.Name;
                }
                else if (!string.IsNullOrWhiteSpace(CurrentDevicePcieInfo.DeviceDesc))
                {
                    Result = CurrentDevicePcieInfo.DeviceDesc;
                }
                else
                {
                    Result = "";
                }
            }
            catch (Exception)
            {
            }
            return Result;
        }

        /// <summary> PCIe裝置 : InstanceId/PCI裝置路徑</summary> 
        public static string GetPcieInstanceId()
        {
            string Result = "";
            try
            {
                // Reads only the stored node, so it reflects whatever the last SetPcieDevice call
                // assigned, including an empty match.
                if (!string.IsNullOrWhiteSpace(CurrentDevicePcieInfo.InstanceId))
                {
                    Result = CurrentDevicePcieInfo.InstanceId;
                }
                else
                {
                    Result = "";
                }
            }
            catch (Exception)
            {
            }
            return Result;
        }

        /// <summary> PCIe裝置 : LinkSpeed/目前連線速度(/SPEC 速度)</summary> 
        public static string GetPcieLinkSpeed()
        {
            string Result = "";
            try
            {
                // Both speeds must be present, and with either one blank the result is empty
                // rather than half a pair. For example, a current speed of "5" and a maximum of
                // "8" produce "5 / 8".
                if (!string.IsNullOrWhiteSpace(CurrentDevicePcieInfo.PciDevice_CurrentLinkSpeed) && !string.IsNullOrWhiteSpace(CurrentDevicePcieInfo.PciDevice_MaxLinkSpeed))
                {
                    Result = CurrentDevicePcieInfo.PciDevice_CurrentLinkSpeed + " / " + CurrentDevicePcieInfo.PciDevice_MaxLinkSpeed;
                }
                else
                {
                    Result = "";
                }
            }
            catch (Exception)
            {
            }
            return Result;
        }

        /// <summary> PCIe裝置 : LinkWidth/LinkWidth(SPEC)</summary> 
        public static string GetPcieLinkWidth()
        {
            string Result = "";
            try
            {
                // Each width gets an x prefix, so a current width of 4 and a maximum of 16 produce
                // "x4 / x16". If either side is blank, the result is empty.
                if (!string.IsNullOrWhiteSpace(CurrentDevicePcieInfo.PciDevice_CurrentLinkWidth) && !string.IsNullOrWhiteSpace(CurrentDevicePcieInfo.PciDevice_MaxLinkWidth))
                {
                    Result = "x" + CurrentDevicePcieInfo.PciDevice_CurrentLinkWidth + " / x" + CurrentDevicePcieInfo.PciDevice_MaxLinkWidth;
                }
                else
                {
                    Result = "";
                }
            }
            catch (Exception)
            {
            }
            return Result;
        }

        /// <summary> PCIe裝置 : 裝置物理位置</summary> 
        public static string GetPcieLocationPath()
        {
            string Result = "";
            try
            {
                // Returns the stored LocationPaths string unchanged, or empty when it is blank.
                if (!string.IsNullOrWhiteSpace(CurrentDevicePcieInfo.LocationPaths))
                {
                    Result = CurrentDevicePcieInfo.LocationPaths;
                }
                else
                {
                    Result = "";
                }
            }
            catch (Exception)
            {
            }
            return Result;
        }

        /// <summary> PCIe裝置 : 驅動程式版本</summary> 
        public static string GetPcieDriverVersion()
        {
            string Result = "";
            try
            {
                // Reads the driver version of the node stored by SetPcieDevice. No lookup happens
                // here.
                if (!string.IsNullOrWhiteSpace(CurrentDevicePcieInfo.Device_DriverVersion))
                {
                    Result = CurrentDevicePcieInfo.Device_DriverVersion;
                }
                else
                {
                    Result = "";
                }
            }
            catch (Exception)
            {
            }
            return Result;
        }




        #region ===== ===== 自訂函式 ===== =====
        /// <summary>USB控制器 : 根據PNP取得製造商</summary>
        /// <param name="strUsbId">PNP字串</param>
        private static string GetUsbManufacturer(string strUsbId)
        {
            string Result = "";
            // GetUsbControllerManufacturer calls this only with a non-blank id, so ToLower never
            // receives null from there. Lowercasing lets the vendor codes match in any case. The
            // first listed code found anywhere in the string decides the result, and an id
            // containing none of them returns empty.
            string usbid = strUsbId.ToLower();
            if (usbid.Contains("ven_8086"))
            {
                Result = "Intel";
            }
            else if (usbid.Contains("ven_1b21"))
            {
                Result = "ASMedia";
            }
            else if (usbid.Contains("ven_1022"))
            {
                Result = "AMD";
            }
            else if (usbid.Contains("ven_1106"))
            {
                Result = "VIA";
            }
            else if (usbid.Contains("ven_1912") || usbid.Contains("ven_1033"))
            {
                // Two different vendor codes both map to this one name.
                Result = "Renesas";
            }
            else if (usbid.Contains("ven_1b73"))
            {
                Result = "Fresco";
            }
            return Result;
        }
        #endregion

       

        #region ===== ===== 屬性 ===== =====

        /// <summary>PCI相關</summary>
        private static PciLibrary oPciLibrary = new PciLibrary();

        /// <summary>USB相關</summary>
        private static UsbInfoLibrary oUsbInfoControl = new UsbInfoLibrary();



        /// <summary>當前找到的USB裝置</summary>
        private static NativeUsbLib.Device CurrentUsbDevice = null;

        /// <summary>當前找到的USB裝置所屬控制器</summary>
        private static NativeUsbLib.Device CurrentUsbController = null;



        /// <summary>PCI主機板訊息</summary>
        private static PciLibrary.BaseBoardInfo oBaseBoardInfo = new PciLibrary.BaseBoardInfo();

        /// <summary>當前找到PCIe裝置之相關訊息</summary>
        private static PciLibrary.DeviceNodeInfo CurrentDevicePcieInfo = new PciLibrary.DeviceNodeInfo();
        #endregion
    }
}

/*
 * Decides whether the running Windows is an IoT edition. It first checks the operating system SKU
 * reported by WMI and, if that does not match or fails, checks the edition and product name
 * strings in the registry. Every failure is swallowed and counts as not IoT, so the result is a
 * plain bool.
 */
using Microsoft.Win32;
using System;
using System.Linq;
using System.Management;

namespace DormeNo
{
    /// <summary>
    /// Windows IOT判断工具类
    /// </summary>
    public class WindowsIOTChecker
    {
        /// <summary>
        /// 判断当前系统是否为Windows IOT版本
        /// </summary>
        /// <returns>true表示Windows IOT版本，false否则</returns>
        public static bool IsWindowsIoT()
        {
            // 方式一：通过操作系统SKU判断
            if (CheckViaOperatingSystemSku())
            {
                // A SKU match returns at once, while a non-match still falls through to the
                // registry, so either check alone can give true.
                return true;
            }

            // 方式二：通过注册表判断
            return CheckViaRegistry();
        }

        /// <summary>
        /// 通过WMI获取操作系统SKU判断
        /// </summary>
        private static bool CheckViaOperatingSystemSku()
        {
            try
            {
                // Windows IOT专用SKU值
                uint[] iotSkus = {
                    123, //IoTUAP_CommercialDevice,
                    131, //IoTUniversal_Device
                    188, //IoTEdgeOS_Gateway,
                    191, //IoTEdgeOS_Standard
                };

                // Windows IOT专用SKU值
                uint[] iotSkusEx = {
                    125//IoTUAP,
                };

                using (var searcher = new ManagementObjectSearcher(
                    "SELECT OperatingSystemSKU FROM Win32_OperatingSystem"))
                {
                    // The loop returns on the first instance it gets; when there are no instances,
                    // control falls through to false.
                    foreach (var result in searcher.Get())
                    {
                        // A null value or a value of another type makes this cast throw, and the
                        // catch below turns that into false.
                        var sku = (uint)result["OperatingSystemSKU"];
                        // True for any of the four SKUs in iotSkus or the single one in iotSkusEx.
                        return iotSkus.Contains(sku) || sku == iotSkusEx[0];
                    }
                }
            }
            catch
            {
                // 异常处理（如权限不足）
            }

            return false;
        }

        /// <summary>
        /// 通过注册表判断
        /// </summary>
        private static bool CheckViaRegistry()
        {
            try
            {
                const string regPath = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";
                using (var key = Registry.LocalMachine.OpenSubKey(regPath))
                {
                    // If the key is missing, the null-conditional calls give null here; both
                    // strings then become empty, so the check returns false.
                    string editionId = key?.GetValue("EditionId")?.ToString();
                    if(editionId==null)
                    {
                        editionId= "";
                    }
                    string productName = key?.GetValue("ProductName")?.ToString() ?? "";

                    // Case-insensitive substring test: an EditionId such as "IoTEnterprise", or a
                    // ProductName with "IoT" anywhere in it, counts as IoT.
                    return editionId.IndexOf("IoT", StringComparison.OrdinalIgnoreCase) >= 0 ||
                           productName.IndexOf("IoT", StringComparison.OrdinalIgnoreCase) >= 0;
                }
            }
            catch
            {
                // 注册表访问异常
            }

            return false;
        }
    }
}

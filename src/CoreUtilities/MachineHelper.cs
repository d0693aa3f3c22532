/*
 * Reads the processor manufacturer through a WMI query and caches it in a static field. IsAmd
 * compares it with "AuthenticAMD", and AmdCpuCheck exposes that result.
 */
using System;
using System.Linq;
using System.Management;

namespace CoreUtilities
{
    static class CpuInfo
    {
        private static string _manuf;

        /// <summary>
        /// Gets the manufacturer of the CPU.
        /// </summary>
        public static string GetVendor()
        {
            // Only a non-blank result is cached, so a null or empty vendor runs the query again on
            // every call.
            if (!string.IsNullOrWhiteSpace(_manuf))
                return _manuf;

            TryQueryWmiValue("Win32_Processor", "Manufacturer", out _manuf);

            return _manuf;
        }

        public static bool IsAmd()
        {
            // This is an ordinal, case-sensitive comparison.
            return string.Equals(GetVendor(), "AuthenticAMD");
        }

        /// <summary>
        /// Returns true at the first object that has the property, even when its value is null.
        /// Returns false only if no object has a property with that exact, case-sensitive name.
        /// </summary>
        public static bool TryQueryWmiValue(string className, string propertName, out string value)
        {
            using (ManagementObjectSearcher mos = new ManagementObjectSearcher("select * from " + className))
            {
                value = null;
                using (var moCollection = mos.Get())
                {
                    foreach (var mo in moCollection)
                    {
                        foreach (var o in mo.Properties)
                        {
                            if (o.Name != propertName) continue;

                            value = o.Value?.ToString();
                            return true;
                        }
                    }
                }
            }

            return false;
        }
    }

    internal sealed class AmdCpuCheck : PlatformCheckBase
    {
        public bool IsAmdCpu()
        {
            return CpuInfo.IsAmd();
        }
    }
}

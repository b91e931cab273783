using System.IO;

namespace IxvoLio.Abp.Common
{
    public static class HardwareInfoHelper
    {
        const string ProductUuidPath = "/sys/class/dmi/id/product_uuid";

        /// <summary>
        /// The machine's DMI product UUID, or null where the machine exposes none.
        /// </summary>
        public static string? GetLinuxUuid()
        {
            return File.Exists(ProductUuidPath) ? File.ReadAllText(ProductUuidPath).Trim() : null;
        }
    }
}

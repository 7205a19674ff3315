// Stand-in for DeviceId's Windows-only processor and motherboard components: reads this machine's
// processor identity from /proc/cpuinfo and its board identity from /sys/class/dmi/id.
using System.IO;
using System.Linq;
using DeviceId.Components;

namespace DeviceId
{
    public static class LinuxDeviceIdBuilderExtensions
    {
        public static DeviceIdBuilder AddProcessorId(this DeviceIdBuilder builder)
        {
            return builder.AddComponent("ProcessorId", new DeviceIdComponent(() => ReadLines("/proc/cpuinfo",
                "vendor_id", "cpu family", "model", "model name", "CPU implementer", "CPU architecture", "CPU variant", "CPU part", "Serial")));
        }

        public static DeviceIdBuilder AddMotherboardSerialNumber(this DeviceIdBuilder builder)
        {
            return builder.AddComponent("MotherboardSerialNumber", new DeviceIdComponent(() =>
                string.Join(";", new[] { "board_serial", "board_vendor", "board_name", "product_uuid" }
                    .Select(name => Read("/sys/class/dmi/id/" + name)).Where(v => v != null))));
        }

        /// <summary>The first value of each named field, in the file's order.</summary>
        private static string ReadLines(string path, params string[] names)
        {
            var text = Read(path) ?? "";
            var values = text.Split('\n').Select(l => l.Split(new[] { ':' }, 2)).Where(p => p.Length == 2 && names.Contains(p[0].Trim()))
                .GroupBy(p => p[0].Trim()).Select(g => g.Key + "=" + g.First()[1].Trim());
            return string.Join(";", values);
        }

        private static string Read(string path)
        {
            try
            {
                return File.Exists(path) ? File.ReadAllText(path).Trim() : null;
            }
            catch (IOException)
            {
                return null;
            }
            catch (System.UnauthorizedAccessException)
            {
                return null;
            }
        }
    }
}

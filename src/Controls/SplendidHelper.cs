/*
 * Declares two data holders with public fields and defaults: a support flag with a type string,
 * and five unsigned disk-size counters.
 */
namespace ValteLio.Controls
{
    public class SplendidBackgroundResult
    {
        public bool bIsSupportSplendid = false;
        public string strType = "";
    }

    public class DiskAvailableSize
    {
        public ulong disk_totalDiskSum = 0;
        public ulong disk_usedDiskSum = 0;
        public ulong disk_totalDiskGB = 0;
        public ulong disk_usedDiskGB = 0;
        public ulong disk_freeDiskGB = 0;
    }
}

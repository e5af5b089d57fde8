// Stand-in for the maker's ATKAPI.ATKLib, the ACPI device library that is not served anywhere.
// It keeps the device's values in memory: STSD reads a device's status, SVED sets its value.
using System.Collections.Generic;

namespace ATKAPI
{
    public class ATKLib
    {
        // Method IDs of the ACPI WMI interface: read a device status, set a device value.
        public const uint STSD = 0x53545344;
        public const uint SVED = 0x53564544;

        // The device IDs this machine has, with their values; an ID that is absent is a device the
        // machine lacks.
        public static Dictionary<uint, uint> Devices = new Dictionary<uint, uint>();

        private bool _bInitialized = false;

        public bool InitializeATKACPIdevice()
        {
            _bInitialized = true;
            return true;
        }

        public void UninitializeATKACPIDevice()
        {
            _bInitialized = false;
        }

        // STSD answers the device's value, or 0 for a device the machine lacks.
        public bool One_WMIMethod_INT(uint nMethodId, uint nDeviceId, ref uint nResult)
        {
            uint nValue;
            if (!_bInitialized || nMethodId != STSD || !Devices.TryGetValue(nDeviceId, out nValue))
            {
                nResult = 0;
                return false;
            }
            nResult = nValue;
            return true;
        }

        // SVED sets the device's value and answers 1, or answers 0 for a device the machine lacks.
        public bool Two_WMIMethod_INT(uint nMethodId, uint nDeviceId, uint nValue, ref uint nResult)
        {
            nResult = 0;
            if (!_bInitialized || nMethodId != SVED || !Devices.ContainsKey(nDeviceId))
            {
                return false;
            }
            Devices[nDeviceId] = nValue;
            nResult = 1;
            return true;
        }
    }
}

/*
 * Checks ATKHelper's dock and power-mode calls against device values placed in the static
 * ATKLib.Devices table, which the library's status and set calls read and write.
 */
using ATKAPI;
using ATKMethods;
using ValteLio;
using Xunit;

namespace ValteLio.Tests
{
    public class ATKHelperTests
    {
        const uint DOCKING_DEVICE = 0x120063;
        const uint POWER_MODE_DEVICE = 0x120062;

        /// <summary>
        /// 0x11 has low bits 1 and reads as connected, 0x10 has 0 and reads as detached, and 0x02
        /// has 2 and reads as unknown.
        /// </summary>
        [Theory]
        [InlineData(0x11u, DOCKING_STATUS.DS_CONNECTED, false)]
        [InlineData(0x10u, DOCKING_STATUS.DS_DISCONNECTED, true)]
        [InlineData(0x02u, DOCKING_STATUS.DS_UNKNONN, null)]
        public void DockingStatusComesFromTheLowFourBits(uint nDeviceStatus, DOCKING_STATUS expected, bool? bPadOnly)
        {
            ATKLib.Devices[DOCKING_DEVICE] = nDeviceStatus;
            // PAD_ONLY starts true, so the connected case shows it cleared and the unknown case
            // shows it kept.
            StaticTools.PAD_ONLY = true;

            Assert.Equal(expected, ATKHelper.GetDockingStatus());
            // Unknown leaves PAD_ONLY as it was.
            Assert.Equal(bPadOnly ?? true, StaticTools.PAD_ONLY);
        }

        [Fact]
        public void PowerModeIsKeptOnlyWhenTheDeviceAnswersOne()
        {
            ATKLib.Devices[POWER_MODE_DEVICE] = 1;
            Assert.Equal(PowerModeSwitch_Status.PMS_STATUS_PAD_MODE, ATKHelper.PowerModeSwitchControl(PowerModeSwitch_CMD.PMS_CMD_PAD_MODE));
            Assert.Equal(PowerModeSwitch_Status.PMS_STATUS_PAD_MODE, ATKHelper.GetPowerModelSwitchControl());

            // A machine without the device answers 0, and the stored mode stays.
            ATKLib.Devices.Remove(POWER_MODE_DEVICE);
            // With the device removed, the library's set call fails, so the command answers
            // unknown.
            Assert.Equal(PowerModeSwitch_Status.PMS_CMD_UNKNON, ATKHelper.PowerModeSwitchControl(PowerModeSwitch_CMD.PMS_CMD_NB_MODE));
            Assert.Equal(PowerModeSwitch_Status.PMS_STATUS_PAD_MODE, ATKHelper.GetPowerModelSwitchControl());

            // Devices is static, so each value set here stays in place for later tests.
            ATKLib.Devices[POWER_MODE_DEVICE] = 0;
            Assert.Equal(PowerModeSwitch_Status.PMS_STATUS_NB_MODE, ATKHelper.PowerModeSwitchControl(PowerModeSwitch_CMD.PMS_CMD_NB_MODE));
            Assert.Equal(PowerModeSwitch_Status.PMS_STATUS_NB_MODE, ATKHelper.GetPowerModelSwitchControl());
        }
    }
}

/*
 * Enumerations for the dock state, for the notebook or pad power mode as read back, and for the
 * command that sets that mode.
 */
namespace ATKMethods
{
    public enum DOCKING_STATUS
    {
        DS_CONNECTED,
        DS_DISCONNECTED,
        DS_UNKNONN
    }

    //  Stored in the registry as a DWORD
    public enum PowerModeSwitch_Status : int
    {
        PMS_STATUS_NB_MODE = 0,
        PMS_STATUS_PAD_MODE = 1,
        PMS_CMD_UNKNON = 2
    }

    public enum PowerModeSwitch_CMD
    {
        PMS_CMD_PAD_MODE,
        PMS_CMD_NB_MODE
    }
}

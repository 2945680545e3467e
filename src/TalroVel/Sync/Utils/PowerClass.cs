/*
 * Wraps SetThreadExecutionState to stop the system sleeping and/or the display powering down.
 * Every combination includes ES_CONTINUOUS, so the request lasts until the next call changes it.
 * AllowAll passes ES_CONTINUOUS alone, which clears the earlier requirements. The previous state
 * returned by the API is ignored.
 */
namespace TalroVel.Sync.Utils
{
    /// <summary>
    /// To prevent screensaver and monitor shut down
    /// </summary>
    class PowerClass
    {
        private static Win32.EXECUTION_STATE SetExecutionState(Win32.EXECUTION_STATE state)
        {
            return Win32.SetThreadExecutionState(state);
        }
        public static void PreventStandBy()
        {
            SetExecutionState(Win32.EXECUTION_STATE.ES_SYSTEM_REQUIRED | Win32.EXECUTION_STATE.ES_CONTINUOUS);
        }
        public static void PreventStandByMonitorPowerdown()
        {
            SetExecutionState(Win32.EXECUTION_STATE.ES_SYSTEM_REQUIRED | Win32.EXECUTION_STATE.ES_DISPLAY_REQUIRED | Win32.EXECUTION_STATE.ES_CONTINUOUS);
        }
        public static void PreventMonitorPowerdown()
        {
            SetExecutionState(Win32.EXECUTION_STATE.ES_DISPLAY_REQUIRED | Win32.EXECUTION_STATE.ES_CONTINUOUS);
        }
        public static void AllowAll()
        {
            SetExecutionState(Win32.EXECUTION_STATE.ES_CONTINUOUS);
        }

    }
}

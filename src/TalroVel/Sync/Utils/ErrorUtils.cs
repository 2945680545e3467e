using TalroVel.Properties;
using System;

namespace TalroVel.Sync.Utils
{
    public class ErrorUtils
    {
        /// <summary>
        /// Logs errors with the provided details
        /// </summary>
        /// <param name="ex">Exception</param>
        /// <param name="method">Separate method name (should be explicitly declared)</param>
        /// <param name="message">Text message describing the error situation</param>
        /// <param name="errNumber">Error number (if needed)</param>
        /// <param name="showInSyncLog">Information message about the error situation to be displayed in the SyncLog</param>
        /// <param name="showMsgBox">Display an error message box</param>
        public static void Log(Exception ex, string method, string message = "", int errNumber = 0, bool showInSyncLog = false, bool showMsgBox = false)
        {
            // Entries go to the log in a fixed order: function, message, error text, stack trace,
            // end marker.
            Vars.Log.Append(Resources.Function + method);
            if (!string.IsNullOrEmpty(message)) Vars.Log.Append(message);
            // A positive error number is formatted together with the exception message; zero or
            // negative numbers are omitted.
            if (errNumber > 0)
            {
                Vars.Log.Append(string.Format(Resources.Err_Number, errNumber, ex.Message));
            }
            else
            {
                Vars.Log.Append(Resources.Err_ + ex.Message);
            }
            if (!string.IsNullOrEmpty(ex.StackTrace)) Vars.Log.Append(ex.StackTrace);
            Vars.Log.Append("End of Function: " + method);
            // The sync log shows the caller's message if given, otherwise the exception message.
            if (showInSyncLog) Helper.WriteLog(Vars.Lang.GetString(LangCnf.L_ERROR) + Resources.Colon + (errNumber > 0 ? errNumber + Resources.Parenthesis : string.Empty) + (string.IsNullOrEmpty(message) ? ex.Message : message), false, true);
            // The message box shows both the caller's message and the exception message.
            if (showMsgBox) MsgBox.Error((string.IsNullOrEmpty(message) ? string.Empty : message + ". ") + Vars.Lang.GetString(LangCnf.L_ERROR) + Resources.Colon + (errNumber > 0 ? errNumber + Resources.Parenthesis : string.Empty) + ex.Message);
        }
    }
}

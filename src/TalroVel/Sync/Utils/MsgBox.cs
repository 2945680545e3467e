/*
 * Shows modal message boxes titled with the application caption. Each public helper picks the
 * buttons and icon and forwards to one of two private Show overloads, which first try to bring the
 * sync form to the front. Warn, Error and Info discard the user's answer, while the two question
 * helpers return the DialogResult to the caller.
 */
using System.Windows.Forms;
using TalroVel.Sync;

namespace TalroVel.Sync.Utils
{
    internal static class MsgBox
    {
        internal static void Warn(string msg)
        {
            Show(msg, Vars.AppCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        internal static void Error(string msg)
        {
            Show(msg, Vars.AppCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
        internal static void Error(string msg, string error)
        {
            // The box shows the message, a newline, the translated text for TransKey.ERROR, a
            // blank line, then the error detail.
            Show(string.Format("{0}\n{1}\n\n{2}", msg, Vars.Lang.GetString(TransKey.ERROR), error), Vars.AppCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
        internal static void Info(string msg)
        {
            Show(msg, Vars.AppCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }
        internal static DialogResult QuestionOKCancel(string msg, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
        {
            return Show(msg, Vars.AppCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, defaultButton);
        }
        internal static DialogResult QuestionYesNo(string msg, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
        {
            return Show(msg, Vars.AppCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, defaultButton);
        }


        private static DialogResult Show(string msg, string title, MessageBoxButtons btn, MessageBoxIcon icon)
        {
            // Raising the form is best effort: any exception is swallowed so the message box is
            // still shown.
            try
            {
                if (Vars.frmSync != null)
                    Vars.frmSync.BringToFront();
            }
            catch { }
            return MessageBox.Show(msg, title, btn, icon);
        }
        /// <summary>
        /// This overload does the same, but also passes which button starts focused, which the
        /// question helpers need.
        /// </summary>
        private static DialogResult Show(string msg, string title, MessageBoxButtons btn, MessageBoxIcon icon, MessageBoxDefaultButton defBtn)
        {
            try
            {
                if (Vars.frmSync != null)
                    Vars.frmSync.BringToFront();
            }
            catch { }
            return MessageBox.Show(msg, title, btn, icon, defBtn);
        }
    }
}

/*
 * Keeps one shared instance each of the info, about, main-sync and external-applications forms in
 * static fields of Vars, creating a form on first show and reusing it on later shows. The Close
 * methods close the form, dispose it and clear its field, so the next show builds a fresh form.
 * Info and about forms open modeless, while the external form opens modally and returns its dialog
 * result. Closing the main sync form also ends the application.
 */
using System.Windows.Forms;

using Sync.Customer;

namespace Sync.Utils
{
    class FormHelper
    {
        // Custom Sync info dialog box with "OK" button...
        public static void Info_Show(string message, bool showCloseButton = false)
        {
            // Only the first call builds the form with its message; later calls reuse the same
            // instance and only swap the text, so it keeps its state between shows until
            // Info_Close.
            if (Vars.frmInfo == null)
            {
                Vars.frmInfo = new frmInfo(message);
            }
            else
            {
                Vars.frmInfo.SetMessage(message);
            }

            // Set on every call, so a call without the flag hides a button that an earlier call
            // showed.
            Vars.frmInfo.SetCloseButton(showCloseButton);
            Vars.frmInfo.Show();
        }
        public static void Info_SetMessage(string message)
        {
            if (Vars.frmInfo != null)
            {
                Vars.frmInfo.SetMessage(message);
            }
        }
        public static void Info_SetCloseButton(bool show)
        {
            if (Vars.frmInfo != null)
            {
                Vars.frmInfo.SetCloseButton(show);
            }
        }
        public static void Info_Close()
        {
            if (Vars.frmInfo != null)
            {
                Vars.frmInfo.Close();
                // Dispose after Close, then null the field, so the next Info_Show builds a new
                // form and never touches a disposed one.
                Vars.frmInfo.Dispose();
                Vars.frmInfo = null;
            }
        }


        // Custom Sync about dialog box...
        public static void About_Show(string message, string title)
        {
            // The title is used only when the form is created; a later call with another title
            // keeps the first one.
            if (Vars.frmAbout == null)
            {
                Vars.frmAbout = new frmAbout(message, title);
            }
            else
            {
                Vars.frmAbout.SetMessage(message);
            }
            Vars.frmAbout.Show();
        }
        public static void About_SetMessage(string message)
        {
            if (Vars.frmAbout != null)
            {
                Vars.frmAbout.SetMessage(message);
            }
        }
        public static void About_Close()
        {
            if (Vars.frmAbout != null)
            {
                Vars.frmAbout.Close();
                Vars.frmAbout.Dispose();
                Vars.frmAbout = null;
            }
        }


        // Custom sync dialog box...
        public static void Sync_Close()
        {
            if (Vars.frmSync != null)
            {
                Vars.frmSync.Close();
                Vars.frmSync.Dispose();
                Vars.frmSync = null;
                // Application.Exit runs only while the main form is still set; a second call finds
                // null and does nothing.
                Application.Exit();
            }
        }


        // Custom external applications dialog box...
        public static DialogResult External_Show()
        {
            if (Vars.frmExternal == null)
            {
                Vars.frmExternal = new frmExternal();
            }
            // ShowDialog blocks until the form closes and returns its result; a form closed this
            // way is hidden, not disposed, so the same instance shows again until External_Close.
            return Vars.frmExternal.ShowDialog();
        }
        public static void External_Close()
        {
            if (Vars.frmExternal != null)
            {
                Vars.frmExternal.Close();
                Vars.frmExternal.Dispose();
                Vars.frmExternal = null;
            }
        }
    }
}

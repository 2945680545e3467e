using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TalroVel.Properties;

namespace TalroVel.Sync.Utils
{
    /// <summary>
    /// Wraps the shared form instances held in Vars: each is created on first show, reused after
    /// that and set to null once closed.
    /// </summary>
    internal class FormHelper
    {
        /// <summary>
        /// Displays the frmInfo form with the information provided
        /// </summary>
        /// <param name="message">Message which have to be displayed</param>
        /// <param name="showCloseButton">Show or hide the Close button</param>
        public static void Info_Show(string message, bool showCloseButton = false)
        {
            // Reuses an open info window and only replaces its text, so repeated calls do not
            // stack windows.
            if (Vars.frmInfo == null)
            {
                Vars.frmInfo = new frmInfo(message);
            }
            else
            {
                Vars.frmInfo.SetMessage(message);
            }
            Vars.frmInfo.SetCloseButton(showCloseButton);
            Vars.frmInfo.Show();
        }

        /// <summary>
        /// Sets infomation label text on the frmInfo form
        /// </summary>
        /// <param name="message">Message which have to be displayed</param>
        public static void Info_SetMessage(string message)
        {
            if (Vars.frmInfo != null) Vars.frmInfo.SetMessage(message);
        }

        /// <summary>
        /// Shows Close button
        /// </summary>
        /// <param name="show">Show close button TRUE/FALSE</param>
        public static void Info_SetCloseButton(bool show)
        {
            if (Vars.frmInfo != null) Vars.frmInfo.SetCloseButton(show);
        }

        /// <summary>
        /// Closes the frmInfo form
        /// </summary>
        public static void Info_Close()
        {
            // Disposing and clearing the reference makes the next show build a new form.
            if (Vars.frmInfo != null)
            {
                Vars.frmInfo.Close();
                Vars.frmInfo.Dispose();
                Vars.frmInfo = null;
            }
        }

        /// <summary>
        /// Displays the frmAbout form with the information provided
        /// </summary>
        /// <param name="message">Help message which have to be displayed</param>
        /// <param name="title">Help form title</param>
        public static void About_Show(string message, string title)
        {
            if (Vars.frmAbout == null || Vars.frmAbout.IsDisposed)
            {
                Vars.frmAbout = new frmAbout(message, title);
            }
            else
            {
                Vars.frmAbout.SetMessage(message);
            }
            Vars.frmAbout.Show();
        }

        /// <summary>
        /// Sets information label text on the frmAbout form
        /// </summary>
        /// <param name="message">Message which have to be displayed</param>
        public static void About_SetMessage(string message)
        {
            if (Vars.frmAbout != null)
            {
                Vars.frmAbout.SetMessage(message);
            }
        }

        /// <summary>
        /// Closes the frmAbout form
        /// </summary>
        public static void About_Close()
        {
            if (Vars.frmAbout != null)
            {
                Vars.frmAbout.Close();
                Vars.frmAbout.Dispose();
                Vars.frmAbout = null;
            }
        }

        /// <summary>
        /// Closes the frmSync form
        /// </summary>
        public static void Sync_Close()
        {
            // Closing the sync form ends the application.
            if (Vars.frmSync != null)
            {
                Vars.frmSync.Close();
                Vars.frmSync.Dispose();
                Vars.frmSync = null;

                Application.Exit();
            }
        }

        /// <summary>
        /// Gets series which selected to the Series listview
        /// </summary>
        /// <returns>Selected series list of IDs</returns>
        public static List<int> Sync_GetSelectedSeries()
        {
            // The read-only flag is recomputed on each call: true if any checked series has a
            // non-zero ReadOnlyMode.
            Vars.RemoteReadOnlyMode = false;
            List<int> series = new List<int>();
            // Requires frmSync to exist; it is dereferenced without a null check.
            if (Vars.frmSync.lstSeries.CheckedItems.Count > 0)
            {
                foreach (ListViewItem item in Vars.frmSync.lstSeries.CheckedItems )
                {
                    // Items whose tag does not parse to a positive ID are skipped.
                    int currSeriesId = Helper.ParseInt(item.Tag.ToString());
                    if (currSeriesId > 0)
                    {
                        series.Add(currSeriesId);
                        if (!Vars.RemoteReadOnlyMode && Vars.CurrentCustomer.Series[currSeriesId].ReadOnlyMode != 0) Vars.RemoteReadOnlyMode = true;
                    }
                }
            }
            return series;
        }

        /// <summary>
        /// Initializes total syncronysation progress bar
        /// </summary>
        /// <param name="max">Max counter value</param>
        /// <param name="message">Infomration message</param>
        /// <param name="highliteMessage">Display infomration message as a highlite or as normal</param>
        public static void Sync_ProgressInit(int max, string message = null, bool highliteMessage = false)
        {
            // ex marks the last step reached, so a logged failure shows where it stopped.
            int ex = 10;
            try
            {
                if (Vars.frmSync != null)
                {
                    // Value is cleared before Maximum is set, so a lower maximum does not conflict
                    // with the old value.
                    ex = 15; Vars.frmSync.progressTotal.Value = 0;
                    ex = 20; Vars.frmSync.progressTotal.Maximum = max;
                    ex = 30; if (!string.IsNullOrEmpty(message))
                    {
                        ex = 40; Helper.WriteLog(message, true, highliteMessage);
                    }
                }
            }
            catch (Exception ex1)
            {
                Vars.Log.AppendError("Sync_ProgressInit" + Resources.Err_ + ex, ex1.Message);
            }
        }

        /// <summary>
        /// Sets total syncronysation progress bar's status
        /// </summary>
        /// <param name="val">Status value</param>
        /// <param name="message">Infomration message</param>
        /// <param name="highliteMessage">Display infomration message as a highlite or as normal</param>
        public static void Sync_ProgressSet(int val = 0, string message = null, bool highliteMessage = false)
        {
            int ex = 10;
            try
            {
                if (Vars.frmSync != null)
                {
                    // A val of 0 means advance by one step.
                    ex = 15; if (val == 0) val = Vars.frmSync.progressTotal.Value + 1;
                    // Clamped to Maximum so the assignment below does not go out of range.
                    ex = 20; val = Math.Min(Vars.frmSync.progressTotal.Maximum, val);
                    ex = 30; Vars.frmSync.progressTotal.Value = val;
                    ex = 40; if (!string.IsNullOrEmpty(message))
                    {
                        ex = 50;
                        Helper.WriteLog(message, true, highliteMessage);
                    }
                }
            }
            catch (Exception ex1)
            {
                Vars.Log.AppendError("Sync_ProgressSet" + Resources.Err_ + ex, ex1.Message);
            }
        }

        /// <summary>
        /// Resets total syncronysation progress bar
        /// </summary>
        public static void Sync_ProgressReset()
        {
            int ex = 10;
            try
            {
                if (Vars.frmSync != null)
                {
                    ex = 15; Vars.frmSync.progressTotal.Value = 0;
                    ex = 20; Vars.frmSync.lblTotal.Text = string.Empty;
                }
            }
            catch (Exception ex1)
            {
                Vars.Log.AppendError("Sync_ProgressReset" + Resources.Err_ + ex, ex1.Message);
            }
        }

        /// <summary>
        /// Initializes 1st syncronysation progress bar
        /// </summary>
        /// <param name="max">Max counter value</param>
        /// <param name="message">Infomration message</param>
        /// <param name="highliteMessage">Display infomration message as a highlite or as normal</param>
        public static void Sync_Progress1Init(int max, string message = null, bool highliteMessage = false)
        {
            int ex = 10;
            try
            {
                if (Vars.frmSync != null)
                {
                    ex = 15; Vars.frmSync.progressSingle1.Value = 0;
                    ex = 20; Vars.frmSync.progressSingle1.Maximum = max;
                    ex = 30; if (!string.IsNullOrEmpty(message))
                    {
                        ex = 40; Vars.frmSync.UpdateFrmSyncMain("<unreadable1>", "<unreadable2>", message);
                        ex = 50; Helper.WriteLog(message, false, highliteMessage);
                    }
                }
            }
            catch (Exception ex1)
            {
                Vars.Log.AppendError("Sync_Progress1Init" + Resources.Err_ + ex, ex1.Message);
            }
        }

        /// <summary>
        /// Sets 1st syncronysation progress bar's status
        /// </summary>
        /// <param name="val">Status value</param>
        /// <param name="message">Infomration message</param>
        /// <param name="highliteMessage">Display infomration message as a highlite or as normal</param>
        public static void Sync_Progress1Set(int val = 0, string message = null, bool highliteMessage = false)
        {
            int ex = 10;
            try
            {
                if (Vars.frmSync != null)
                {
                    ex = 15;
                    if (val == 0) val = Vars.frmSync.progressSingle1.Value + 1;
                    ex = 20; val = Math.Min(Vars.frmSync.progressSingle1.Maximum, val);
                    ex = 30; Vars.frmSync.progressSingle1.Value = val;
                    ex = 40; if (!string.IsNullOrEmpty(message))
                    {
                        ex = 50; Vars.frmSync.UpdateFrmSyncMain("<unreadable1>", "<unreadable2>", message);
                        ex = 60; Helper.WriteLog(message, false, highliteMessage);
                    }
                }
            }
            catch (Exception ex1)
            {
                Vars.Log.AppendError("Sync_Progress1Set" + Resources.Err_ + ex, ex1.Message);
            }
        }

        /// <summary>
        /// Resets 1st syncronysation progress bar
        /// </summary>
        public static void Sync_Progress1Reset()
        {
            int ex = 10;
            try
            {
                if (Vars.frmSync != null)
                {
                    ex = 15; Vars.frmSync.progressSingle1.Value = 0;
                    ex = 20; Vars.frmSync.lblSingle.Text = string.Empty;
                }
            }
            catch (Exception ex1)
            {
                Vars.Log.AppendError("Sync_Progress1Reset" + Resources.Err_ + ex, ex1.Message);
            }
        }

        /// <summary>
        /// Displays the frmExternal form
        /// </summary>
        public static DialogResult External_Show()
        {
            if (Vars.frmExternal == null) Vars.frmExternal = new frmExternal();
            // The form is modal, and the instance is kept for reuse until External_Close.
            return Vars.frmExternal.ShowDialog();
        }

        /// <summary>
        /// Closes the frmExternal form
        /// </summary>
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

/*
 * Drives the main sync window's display and its status readouts. InitContextGame builds the
 * start-game button's drop-down from the current game's profiles and options and from the
 * customer's dedicated servers. UpdateProgress turns the per-thread and total byte counters in
 * Vars into progress bar percentages and then calls CalcStats for the speed, size and
 * time-remaining labels. AsyncWriteLog drains the queued log messages and then refreshes progress,
 * so one call updates both the log and the statistics. UpdateUI relabels every control in the
 * current language. The remaining helpers save the log, open changelog or readme viewers and
 * validate port numbers, all sharing state through the static Vars members.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.Diagnostics;
using System.Resources;
using System.Text;
using System.Runtime.CompilerServices;
using Sync.Utils;
using Sync.Game;
using Sync.Net;
using Sync.Series;
using h;

namespace Sync
{
  public partial class frmSyncMain : Form
  {
    /// <summary>
    /// Rebuilds the profile, option and join submenus from scratch on every call by clearing and
    /// hiding each one first, so repeated calls after a customer or game change leave no stale
    /// entries. btnStartGame.Menu stays null unless at least one of the three blocks below attaches
    /// contextGame.
    /// </summary>
    private void InitContextGame()
    {
      // True only when the dedicated-server filter is on and the game can start a dedicated
      // server; it picks server-side or client-side options below and gates the password item at
      // the end.
      bool flag = Vars.UseDediFilter && Vars.gInfo.DediCanBeStarted;
      this.btnStartGame.Menu = (ContextMenuStrip) null;
      this.mnuContextGameProfile.DropDownItems.Clear();
      this.mnuContextGameProfile.Visible = false;
      if (Vars.gInfo.Profiles.Count > 0)
      {
        // The stored profile choice lives in the customer ini, in a section whose name ends with
        // the game's Sim value; the same section also holds the option flags and the join target
        // read below.
        string str1 = Vars.CurrentCustomer.Ini.ReadString(cz.싲슷() + Vars.gInfo.Sim, cz.싲싱());
        this.mnuContextGameProfile.Visible = true;
        foreach (string key in Vars.gInfo.Profiles.Keys)
        {
          ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem(key);
          toolStripMenuItem.Tag = (object) new GameContextTag(cz.싲슭(), key);
          toolStripMenuItem.Click += new EventHandler(this.mnuContextGame_Click);
          // A profile is checked when it matches the stored choice, or when it is the only
          // profile, so a lone profile shows as selected even if nothing was stored.
          if (str1 == key || Vars.gInfo.Profiles.Count == 1)
            toolStripMenuItem.Checked = true;
          this.mnuContextGameProfile.DropDownItems.Add((ToolStripItem) toolStripMenuItem);
        }
        this.btnStartGame.Menu = this.contextGame;
      }
      this.mnuContextGameOption.DropDownItems.Clear();
      this.mnuContextGameOption.Visible = false;
      if (Vars.gInfo.Options.Count > 0)
      {
        foreach (KeyValuePair<string, GameOptionInfo> option in Vars.gInfo.Options)
        {
          // Options of type Both always appear, Server options only when flag is true, and Client
          // options only when it is false; with flag false, for example, every Server option is
          // skipped.
          if (option.Value.Type == GameOptionInfo.InfoType.Both || flag && option.Value.Type == GameOptionInfo.InfoType.Server || !flag && option.Value.Type == GameOptionInfo.InfoType.Client)
          {
            ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem(option.Value.Name);
            toolStripMenuItem.Tag = (object) new GameContextTag(cz.싲싘(), option.Key);
            toolStripMenuItem.Click += new EventHandler(this.mnuContextGame_Click);
            // Each option's checked state comes from a boolean ini key built from a fixed prefix
            // plus the option key.
            toolStripMenuItem.Checked = Vars.CurrentCustomer.Ini.ReadBool(cz.싲슷() + Vars.gInfo.Sim, cz.싲싗() + option.Key);
            this.mnuContextGameOption.DropDownItems.Add((ToolStripItem) toolStripMenuItem);
          }
        }
        // The submenu is shown only if at least one option passed the filter, but the context menu
        // is attached whenever the game has any options at all.
        this.mnuContextGameOption.Visible = this.mnuContextGameOption.DropDownItems.Count > 0;
        this.btnStartGame.Menu = this.contextGame;
      }
      this.mnuContextGameJoin.DropDownItems.Clear();
      this.mnuContextGameJoin.Visible = false;
      if (Vars.CurrentCustomer.DediServers.Count > 0)
      {
        // The stored join target is compared with the default item's key and with each server
        // item's tag text below.
        string str1 = Vars.CurrentCustomer.Ini.ReadString(cz.싲슷() + Vars.gInfo.Sim, cz.싲싃());
        this.mnuContextGameJoin.Visible = true;
        // The first join entry is a fixed default item. It is checked when the stored target
        // equals its key, compared in lowercase, or when the stored value is blank or whitespace.
        ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem(Vars.Lang.GetString(cz.싲슝()));
        toolStripMenuItem.Tag = (object) new GameContextTag(cz.싲싀(), cz.쌇슔());
        toolStripMenuItem.Click += new EventHandler(this.mnuContextGame_Click);
        if (str1.ToLowerInvariant().Equals(cz.쌇슔()) || str1.Trim().Length == 0)
          toolStripMenuItem.Checked = true;
        // Setting a server password is enabled only while the default entry is not checked; this
        // is decided before any server entries are added.
        this.mnuContextGameSetServerPassword.Enabled = !toolStripMenuItem.Checked;
        this.mnuContextGameJoin.DropDownItems.Add((ToolStripItem) toolStripMenuItem);
        foreach (DediServerInfo dediServerInfo in Vars.CurrentCustomer.DediServers.Values)
        {
          // One entry is added per series ID of each server, so a server hosting several series
          // shows once per series, labelled with series and server names.
          foreach (int seriesId in dediServerInfo.SeriesIDs)
          {
            // Series IDs the current customer has no info for are skipped silently.
            SeriesInfo seriesInfoById = Vars.CurrentCustomer.GetSeriesInfoByID(seriesId);
            if (seriesInfoById != null)
            {
              string str2 = seriesInfoById.Name + cz.싲슼() + dediServerInfo.Name + cz.싃();
              // The text given to the constructor here is replaced by str2 two lines below.
              toolStripMenuItem = new ToolStripMenuItem(dediServerInfo.ToString() + cz.싲슳() + seriesInfoById.ID.ToString());
              toolStripMenuItem.Tag = (object) new GameContextTag(cz.싲싀(), dediServerInfo.Name);
              toolStripMenuItem.Text = str2;
              toolStripMenuItem.Click += new EventHandler(this.mnuContextGame_Click);
              // A matching entry is checked and its label becomes the start button's caption. When
              // the customer has no dedicated servers at all, the else branch resets that caption
              // instead.
              if (toolStripMenuItem.Tag.ToString() == str1)
              {
                toolStripMenuItem.Checked = true;
                this.btnStartGame_SetCaption(str2);
              }
              this.mnuContextGameJoin.DropDownItems.Add((ToolStripItem) toolStripMenuItem);
            }
          }
        }
        this.btnStartGame.Menu = this.contextGame;
      }
      else
        this.btnStartGame_SetCaption(cz.싲());
      // The password item is hidden by default. It is shown only when flag is true, at least one
      // profile exists and the first profile in the dictionary's enumeration order has a
      // MultiplayerFile different from the compared constant.
      this.mnuContextGameSetServerPassword.Visible = false;
      if (!flag || Vars.gInfo.Profiles.Count <= 0 || Vars.gInfo.Profiles.Values.First<GameProfileInfo>().MultiplayerFile == cz.싲())
        return;
      this.mnuContextGameSetServerPassword.Visible = flag;
    }

    /// <summary>
    /// Re-fetches the series list synchronously on the UI thread. The stop flags are cleared first
    /// so that an earlier user stop or error does not cut the new fetch short. The controls stay
    /// disabled and IsRunning stays true for the whole sequence.
    /// </summary>
    private void btnGetSeries_Click(object sender, EventArgs e)
    {
      Vars.Log.Append(cz.싲싎());
      Vars.IsUserStopped = false;
      Vars.IsErrorStopped = false;
      Vars.ForceServerRefresh = true;
      this.DisableButtons();
      Vars.IsRunning = true;
      // The fetch has to run before FillSeriesBox and InitContextGame, because both read the
      // customer's series and dedicated servers that it loads.
      this.fetch_Serieslist(true, true);
      this.FillSeriesBox();
      this.InitContextGame();
      this.InfoBox();
      this.ResetProgress();
      Vars.IsRunning = false;
      this.EnableButtons();
    }

    /// <summary>
    /// Slots 1 to 4 of intList hold one percentage per download thread, and num1 sums the bytes
    /// already received for files still in flight. A thread at 3,000 of 12,000 bytes shows 25, and
    /// a thread that has received more bytes than its file size is capped at 100.
    /// </summary>
    private void UpdateProgress()
    {
      // Five zeros so that thread numbers 1 to 4 can index the list directly; slot 0 is never
      // used.
      List<int> intList = new List<int>((IEnumerable<int>) new int[5]);
      long num1 = 0;
      int num2 = 0;
      for (int index = 1; index <= Vars.NumThreads; ++index)
      {
        // A thread counts only if the size list is long enough and its file size is positive,
        // which also keeps the division below away from zero.
        if (Vars.listAsyncFilesize.Count >= index && Vars.listAsyncFilesize[index] > 0L)
        {
          num1 += Vars.listAsyncFilesizeTransferred[index];
          intList[index] = (int) (Vars.listAsyncFilesizeTransferred[index] * 100L / Vars.listAsyncFilesize[index]);
          if (Vars.listAsyncFilesizeTransferred[index] > Vars.listAsyncFilesize[index])
            intList[index] = 100;
        }
      }
      if (Vars.TotalFileSize > 0L)
      {
        // Finished bytes (TransUnzip) plus in-flight bytes are taken against the total. For
        // example, 40,000 plus 10,000 of 200,000 gives 25. The result is capped at 100 once the
        // total is reached and stays 0 when TotalFileSize is 0.
        num2 = (int) ((Vars.TransUnzip + num1) * 100L / Vars.TotalFileSize);
        if (Vars.TransUnzip + num1 >= Vars.TotalFileSize)
          num2 = 100;
      }
      if (this.progressSingle1.Maximum < intList[1])
        this.progressSingle1.Maximum = intList[1];
      if (this.progressSingle2.Maximum < intList[2])
        this.progressSingle1.Maximum = intList[2];
      if (this.progressSingle3.Maximum < intList[3])
        this.progressSingle1.Maximum = intList[3];
      if (this.progressSingle4.Maximum < intList[4])
        this.progressSingle1.Maximum = intList[4];
      // Maximum is raised when the percentage exceeds it, because assigning ProgressBar.Value
      // outside Minimum..Maximum throws.
      if (this.progressTotal.Maximum < num2)
        this.progressTotal.Maximum = num2;
      this.progressSingle1.Value = intList[1];
      this.progressSingle2.Value = intList[2];
      this.progressSingle3.Value = intList[3];
      this.progressSingle4.Value = intList[4];
      this.progressTotal.Value = num2;
      this.progressSingle1.Update();
      this.progressSingle2.Update();
      this.progressSingle3.Update();
      this.progressSingle4.Update();
      this.progressTotal.Update();
      // The statistics use Vars.Transferred plus the in-flight bytes, whereas the total bar above
      // uses TransUnzip plus the in-flight bytes.
      this.CalcStats(Vars.Transferred + num1, Vars.TotalFileSize);
    }

    private void ResetProgress()
    {
      this.lblTotal.Text = cz.슪();
      this.progressTotal.Value = 0;
      this.lblSingle.Text = cz.싲();
      this.progressSingle1.Value = 0;
      this.progressSingle2.Value = 0;
      this.progressSingle3.Value = 0;
      this.progressSingle4.Value = 0;
      // Lets the cleared bars paint before the caller goes on with blocking work.
      Application.DoEvents();
    }

    /// <summary>
    /// Empties the message queue on the caller's thread. Each message carries a one-character
    /// marker in front: if it starts with the marker constant, it is written as a new log item. One
    /// character is stripped in either case.
    /// </summary>
    public void AsyncWriteLog()
    {
      while (Vars.listAsyncMsg.Count > 0)
      {
        string text = Vars.listAsyncMsg.Dequeue();
        try
        {
          bool newItem = text.StartsWith(cz.슑싴());
          // An empty or null message throws here or on the line above; the catch drops that
          // message and the loop goes on.
          text = text.Substring(1);
          Helper.WriteLog(text, false, newItem);
        }
        catch
        {
        }
      }
      // Progress is refreshed once per call, after the queue is empty, even when there were no
      // messages.
      this.UpdateProgress();
      Application.DoEvents();
    }

    /// <summary>
    /// Sets the stop flags before closing the FTP link, so loops that poll IsUserStopped or
    /// IsAppOpen end. Errors while closing are ignored so that the window still closes.
    /// </summary>
    private void btnCancel_Click(object sender, EventArgs e)
    {
      Vars.IsAppOpen = false;
      Vars.IsUserStopped = true;
      Vars.Log.Append(cz.싲슫());
      try
      {
        if (Vars.ftp.IsConnected)
        {
          Helper.WriteLog(Vars.Lang.GetString(cz.싲슜()), true, true);
          Vars.Log.Append(Vars.Lang.GetString(cz.싲슜()));
          Vars.ftp.Close(true);
          Application.DoEvents();
        }
      }
      catch
      {
      }
      this.Close();
    }

    /// <summary>
    /// Speed is sampled at most every 500 ms: the kilobytes gained since the last sample, divided
    /// by the elapsed seconds, are added to _FiFoSpeed, and the mean of all stored samples is
    /// shown. For example, 512,000 new bytes in 0.5 s gives 500 KB and 1,000 KB/s.
    /// </summary>
    private void CalcStats(
      long l_Transferred,
      long l_TotalBytes)
    {
      // Elapsed time since the start in ticks of 100 ns; the rate and time-remaining figures below
      // use it.
      long ticks = DateTime.Now.Ticks - Vars.StartTime.Ticks;
      TimeSpan timeSpan = DateTime.Now - Vars.SpeedTimer;
      if (timeSpan.TotalMilliseconds >= 500.0)
      {
        // Integer division, so a gain under 1,024 bytes counts as 0 KB.
        long num = (l_Transferred - Vars.SpeedBytes) / 1024L;
        Vars.SpeedBytes = l_Transferred;
        Vars.SpeedTimer = DateTime.Now;
        this._FiFoSpeed.Add((double) num / timeSpan.TotalSeconds);
        double num1 = 0.0;
        foreach (double num2 in this._FiFoSpeed)
          num1 += num2;
        this._AvgSpeed = num1 / (double) this._FiFoSpeed.Count;
        this.lblTransSpeed.Text = string.Format(cz.싲싇(), (object) this._AvgSpeed);
        this.lblTransSpeed.Update();
      }
      // Sizes and time remaining are skipped when there is no total or no elapsed time, which also
      // keeps the divisions by ticks below safe.
      if (l_TotalBytes <= 0L || ticks <= 0L)
        return;
      double num3 = 0.0;
      // num3 = 100 minus Transferred as a percentage of TransUnzip, and num5 is its negation.
      // Transferred 30,000 against TransUnzip 40,000 gives num3 25 and num5 -25, and num5 is shown
      // only with compression. When TransUnzip is 0, both stay 0.
      if (Vars.TransUnzip > 0L)
        num3 = 100.0 - (double) Vars.Transferred / (double) Vars.TransUnzip * 100.0;
      this.lblSizeTransferred.Text = Helper.FormatFilesize(l_Transferred);
      this.lblSizeTransferred.Update();
      long num4 = l_TotalBytes;
      double num5 = num3 * -1.0;
      // With compression, remaining bytes are the total minus TransUnzip; without it, the total
      // minus Vars.Transferred. In-flight bytes are not subtracted either way.
      if (Vars.UseCompression)
      {
        this.lblSizeUnzip.Text = string.Format(cz.싲슮(), (object) Helper.FormatFilesize(Vars.TransUnzip), (object) num5.ToString(cz.싲싧()));
        num4 -= Vars.TransUnzip;
      }
      else
        num4 -= Vars.Transferred;
      this.lblSizeRemaining.Text = Helper.FormatFilesize(num4);
      this.lblSizeRemaining.Update();
      // Bytes per millisecond, since a millisecond is 10,000 ticks. For example, 5,000,000 bytes
      // over 50,000,000 ticks (5 s) gives 1,000. The rate is floored at 1 so the next division
      // cannot be by zero.
      long num6 = l_Transferred * 10000L / ticks;
      if (Vars.UseCompression && Vars.TransUnzip > 0L)
        num6 = Vars.TransUnzip * 10000L / ticks;
      if (num6 < 1L)
        num6 = 1L;
      // Remaining ticks = (total minus TransUnzip) × 10,000 / rate. For example, 1,000,000 bytes
      // at 1,000 bytes/ms gives 10,000,000 ticks, which is 1 s. Negative results are clamped to 0.
      long num7 = (l_TotalBytes - Vars.TransUnzip) * 10000L / num6;
      if (num7 < 0L)
        num7 = 0L;
      TimeSpan timeSpan1 = new TimeSpan(num7);
      // The hours format is used only when at least one whole hour remains; 90 minutes shows as 1
      // hour, 30 minutes and 0 seconds. Below an hour only minutes and seconds are shown.
      if (Math.Floor(timeSpan1.TotalHours) > 0.0)
        this.lblTimeRemaining.Text = string.Format(cz.싲시(), (object) Math.Floor(timeSpan1.TotalHours), (object) timeSpan1.Minutes, (object) timeSpan1.Seconds);
      else
        this.lblTimeRemaining.Text = string.Format(cz.싲싖(), (object) timeSpan1.Minutes, (object) timeSpan1.Seconds);
      this.lblTimeRemaining.Update();
    }

    /// <summary>
    /// Sets all ten statistics labels to the same placeholder. Unlike ResetProgress, it does not
    /// call DoEvents, so the labels repaint on the next message loop pass.
    /// </summary>
    private void ResetStats()
    {
      this.lblTotalFiles.Text = cz.싲싽();
      this.lblFilesTransferred.Text = cz.싲싽();
      this.lblFilesUnzip.Text = cz.싲싽();
      this.lblFilesRemaining.Text = cz.싲싽();
      this.lblTotalSize.Text = cz.싲싽();
      this.lblSizeTransferred.Text = cz.싲싽();
      this.lblSizeUnzip.Text = cz.싲싽();
      this.lblSizeRemaining.Text = cz.싲싽();
      this.lblTransSpeed.Text = cz.싲싽();
      this.lblTimeRemaining.Text = cz.싲싽();
    }

    /// <summary>
    /// Sets the same stop flags as the cancel button, so they are set whichever way the window
    /// closes.
    /// </summary>
    private void frmSyncMain_FormClosing(object sender, FormClosingEventArgs e)
    {
      Vars.IsAppOpen = false;
      Vars.IsUserStopped = true;
    }

    /// <summary>
    /// Returns, for each checked series item, the part of its tag after the first '|'; a tag of
    /// "abc|12" gives "12". Items whose tag equals the compared constant are skipped.
    /// </summary>
    private List<string> lstSeries_Selected()
    {
      List<string> stringList = new List<string>();
      if (this.lstSeries.CheckedItems.Count > 0)
      {
        for (int index = 0; index < this.lstSeries.CheckedItems.Count; ++index)
        {
          if (this.lstSeries.CheckedItems[index].Tag.ToString() != cz.싲())
          {
            string s1 = this.lstSeries.CheckedItems[index].Tag.ToString();
            // With no '|' in the tag, IndexOf gives -1, so the start index is 0 and the whole tag
            // is returned.
            string s2 = s1.Substring(s1.IndexOf('|') + 1);
            stringList.Add(s2);
          }
        }
      }
      return stringList;
    }

    /// <summary>
    /// Any failure to launch the link is swallowed, so a click that fails does nothing visible.
    /// </summary>
    private void lblLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      try
      {
        Process.Start(Vars.AppCompanyLink);
      }
      catch
      {
      }
    }

    /// <summary>
    /// Relabels controls in the current language between a start and an end log entry. An exception
    /// is logged with its stack trace and leaves every label after the failing step unchanged,
    /// while the end entry is still written.
    /// </summary>
    private void UpdateUI()
    {
      try
      {
        Vars.Log.Append(cz.싲슰());
        Vars.PassString = Vars.Lang.GetStringIf(cz.싲싯(), true, cz.싲슼(), cz.싃());
        // The OK caption reflects IsRunning at the time of the call.
        this.btnOK.Text = Vars.Lang.GetString(Vars.IsRunning ? cz.싲슺() : cz.슑쌁());
        if (Vars.Externals.HasSyncPrograms())
          Helper.SetToolTip(this.tt, (Control) this.btnOK, Vars.Lang.GetString(cz.싲싦()));
        else
          Helper.SetToolTip(this.tt, (Control) this.btnOK, Vars.Lang.GetString(cz.싲슾()));
        this.btnCancel.Text = Vars.Lang.GetString(cz.슑싒());
        Helper.SetToolTip(this.tt, (Control) this.btnCancel, Vars.Lang.GetString(cz.슑싒()));
        this.btnGetSeries.Text = Vars.Lang.GetString(cz.싲싚(), Vars.gInfo.Title) + cz.싲슒();
        Helper.SetToolTip(this.tt, (Control) this.btnGetSeries, Vars.Lang.GetString(cz.싲슩(), Vars.gInfo.Title));
        Helper.SetToolTip(this.tt, (Control) this.btnResize, Vars.Lang.GetString(cz.싲쌋()));
        this.btnStartGame.Text = Vars.Lang.GetString(cz.싲싵(), Vars.gInfo.Title);
        if (Vars.Externals.HasGamePrograms())
          Helper.SetToolTip(this.tt, (Control) this.btnStartGame, Vars.Lang.GetString(cz.싲스(), Vars.gInfo.Title, Vars.AppTitle));
        else
          Helper.SetToolTip(this.tt, (Control) this.btnStartGame, Vars.Lang.GetString(cz.싲슠(), Vars.gInfo.Title, Vars.AppTitle));
        this.btnSaveLog.Text = Vars.Lang.GetString(cz.싲슡());
        this.btnShowLog.Text = this.lstLog.Visible ? Vars.Lang.GetString(cz.싲슖()) : Vars.Lang.GetString(cz.싲싅());
        this.btnExternal.Text = Vars.Lang.GetString(cz.싲싫());
        Helper.SetToolTip(this.tt, (Control) this.btnExternal, Vars.Lang.GetString(cz.쌇슽()));
        this.mnuSelection.Text = Vars.Lang.GetString(cz.싲슎());
        this.mnuOptions.Text = Vars.Lang.GetString(cz.싲슙());
        this.mnuAutoload.Text = Vars.Lang.GetString(cz.싲슻());
        this.mnuPreview.Text = Vars.Lang.GetString(cz.싲쌅());
        this.mnuMainServer.Text = Vars.Lang.GetString(cz.싲싈());
        this.mnuNumThreads.Text = Vars.Lang.GetString(cz.싲싑());
        this.mnuCheckBeta.Text = Vars.Lang.GetString(cz.싲슸());
        // Only one of the downgrade and check-version items is made visible here; the other's
        // visibility is left as it was.
        if (Vars.IsBeta)
        {
          this.mnuDowngradeBeta.Text = Vars.Lang.GetString(cz.싲슢());
          this.mnuDowngradeBeta.Visible = true;
        }
        else
        {
          this.mnuCheckNewVersion.Text = Vars.Lang.GetString(cz.싲신());
          this.mnuCheckNewVersion.Visible = true;
        }
        this.mnuAbout.Text = Vars.Lang.GetString(cz.싲슲());
        this.mnuLang_SetImage();
        this.mnuLangCustom.Text = Vars.Lang.GetString(cz.싲쌃());
        this.mnuHelp.Text = Vars.Lang.GetString(cz.싲싒());
        this.mnuDebugMode.Text = Vars.Lang.GetString(cz.싲싂());
        this.mnuConnectionType.Text = Vars.Lang.GetString(cz.싲쌁());
        this.mnuConnectionFTP.Text = Vars.Lang.GetString(cz.싲쌆()) + cz.싲싉();
        this.mnuConnectionFTPActive.Text = Vars.Lang.GetString(cz.싲쌆()) + cz.싾십();
        this.mnuFTPActiveEditPortrange.Text = Vars.Lang.GetString(cz.싾슑(), Vars.FTP_MinPort, Vars.FTP_MaxPort);
        this.mnuConnectionHTTP.Text = Vars.Lang.GetString(cz.싾쌇());
        this.mnuDedicatedServerMode.Text = Vars.Lang.GetString(cz.싾싲());
        this.mnuDedicatedServerMode.Visible = Vars.gInfo.DediCanBeStarted;
        this.mnuVerifySync.Text = Vars.Lang.GetString(cz.싾싾());
        this.mnuCompression.Text = Vars.Lang.GetString(cz.싾싋());
        this.mnuClearCache.Text = Vars.Lang.GetString(cz.싾싽());
        this.mnuForceChecksums.Text = Vars.Lang.GetString(cz.싾슟());
        this.mnuProtectedFilesInfo.Text = Vars.Lang.GetString(cz.싾쌈());
        this.mnuContextExternalGame.Text = Vars.Lang.GetString(cz.싾슼());
        this.mnuContextExternalSync.Text = Vars.Lang.GetString(cz.싾싍());
        this.mnuContextScanUtilitiesOnStartup.Text = Vars.Lang.GetString(cz.싾싳());
        this.mnuViewReadmeContext.Text = Vars.Lang.GetString(cz.싾쌊());
        this.mnuViewChangeLogContext.Text = Vars.Lang.GetString(cz.싾싁());
        this.mnuSeriesDelete.Text = Vars.Lang.GetString(cz.싾싮());
        this.mnuSelectAll.Text = Vars.Lang.GetString(cz.쌇슌());
        this.mnuSelectNone.Text = Vars.Lang.GetString(cz.쌇슗());
        this.mnuSelectInvert.Text = Vars.Lang.GetString(cz.쌇슛());
        this.mnuSeriesFilter.Text = Vars.Lang.GetString(cz.싾싷());
        this.mnuSeriesFilterClear.Text = Vars.Lang.GetString(cz.싾슏());
        this.mnuContextGameProfile.Text = Vars.Lang.GetString(cz.싾싹());
        this.mnuContextGameJoin.Text = Vars.Lang.GetString(cz.싾슌());
        this.mnuContextGameOption.Text = Vars.Lang.GetString(cz.싾슗());
        this.mnuContextGameSetServerPassword.Text = Vars.Lang.GetString(cz.싾슛());
        // When the join submenu holds just one item whose tag text matches this constant, its text
        // is translated again. Server entries are named from series and server names and are not
        // translated.
        if (this.mnuContextGameJoin.DropDownItems.Count == 1 && this.mnuContextGameJoin.DropDownItems[0].Tag.ToString().Equals(cz.싾싨()))
          this.mnuContextGameJoin.DropDownItems[0].Text = Vars.Lang.GetString(cz.싲슝());
        this.label2.Text = Vars.Lang.GetString(cz.싾슽());
        this.label3.Text = Vars.Lang.GetString(cz.싾슍());
        this.label4.Text = Vars.Lang.GetString(cz.싾싏());
        this.label6.Text = Vars.Lang.GetString(cz.싾싐());
        this.label7.Text = Vars.Lang.GetString(cz.싾싢());
        this.label8.Text = Vars.Lang.GetString(cz.싾싰());
        this.label9.Text = Vars.Lang.GetString(cz.싾싻());
        this.label10.Text = Vars.Lang.GetString(cz.싾슥());
        this.grpStatus.Text = Vars.Lang.GetString(cz.싾싪());
        // The language code is the menu item's name minus its first seven characters, in
        // lowercase. Items whose code is neither a loaded language nor the compared constant are
        // hidden, and nothing here shows them again.
        foreach (ToolStripDropDownItem dropDownItem in this.mnuLang.DropDownItems)
        {
          string lowerInvariant = dropDownItem.Name.Substring(7).ToLowerInvariant();
          if (!Vars.Lang.Languages.Contains(lowerInvariant) && !(lowerInvariant == cz.싲슦()))
            dropDownItem.Visible = false;
        }
        // The series list and info box are refilled last so that their text also uses the new
        // language.
        this.FillSeriesBox(false);
        this.InfoBox();
      }
      catch (Exception ex)
      {
        Vars.Log.Append(cz.싾슿() + ex.Message + Helper.GetStackTrace(ex.StackTrace));
      }
      Vars.Log.Append(cz.싾슓());
    }

    /// <summary>
    /// Sets the language menu's image to the resource named by the current language code; on any
    /// error the previous image stays.
    /// </summary>
    private void mnuLang_SetImage()
    {
      try
      {
        this.mnuLang.Image = (Image) frmSyncMain.GetImageByName(Vars.Lang.Language);
        Application.DoEvents();
      }
      catch
      {
      }
    }

    /// <summary>
    /// Creates a new ResourceManager over the executing assembly on each call. A missing name
    /// returns null, and a resource that is not a Bitmap throws on the cast.
    /// </summary>
    public static Bitmap GetImageByName(
      string imageName)
    {
      Assembly executingAssembly = Assembly.GetExecutingAssembly();
      string name = cz.싾싶();
      ResourceManager resourceManager = new ResourceManager(name, executingAssembly);
      try
      {
        return (Bitmap) resourceManager.GetObject(imageName);
      }
      finally
      {
        // Runs after the return value has been read, freeing the resource sets this manager
        // opened.
        resourceManager.ReleaseAllResources();
      }
    }

    /// <summary>
    /// Saves the log and shows a confirmation only when the log list has entries; the start and end
    /// log entries are written either way.
    /// </summary>
    private void btnSaveLog_Click(object sender, EventArgs e)
    {
      Vars.Log.Append(cz.싾심());
      if (this.lstLog.Items.Count > 0)
      {
        this.SaveLog();
        MsgBox.Info(Vars.Lang.GetString(cz.싾싊()));
      }
      Vars.Log.Append(cz.싾싼());
    }

    /// <summary>
    /// When the log list is empty, returns without creating or touching the file.
    /// </summary>
    public void SaveLog()
    {
      if (this.lstLog.Items.Count <= 0)
        return;
      // Opened with append false, so each save replaces the previous log file in BaseFolder.
      StreamWriter streamWriter = new StreamWriter(Path.Combine(Vars.BaseFolder, Vars.SyncLogFile), false);
      streamWriter.WriteLine(cz.싾싙(), (object) Vars.AppCaption);
      streamWriter.WriteLine(cz.싾싯(), (object) Application.ProductVersion);
      streamWriter.WriteLine(cz.싾싺(), (object) Application.CurrentCulture.DisplayName);
      streamWriter.WriteLine(cz.싾슔(), (object) Environment.OSVersion.VersionString);
      streamWriter.WriteLine(cz.싾슱(), (object) Environment.Version);
      streamWriter.WriteLine(cz.싾싄(), (object) Vars.gInfo.Title, (object) Vars.gInfo.Sim);
      streamWriter.WriteLine(cz.싲싩(), (object) (Vars.CurrentCustomer != null ? Vars.CurrentCustomer.IniName : Vars.IniFile));
      streamWriter.WriteLine(cz.싾쌀(), (object) Application.StartupPath);
      streamWriter.WriteLine(cz.싾쌂(), (object) Vars.StartFolder);
      // The install folder and base folder lines are written only when those paths are non-empty.
      // After the timestamp and a separator line comes each log entry's text.
      if (Vars.gInfo.InstallFolder.Length > 0)
        streamWriter.WriteLine(cz.싾싿(), (object) Vars.gInfo.InstallFolder);
      if (Vars.BaseFolder.Length > 0)
        streamWriter.WriteLine(cz.싾슴(), (object) Vars.BaseFolder);
      streamWriter.WriteLine(cz.싾슶(), (object) Helper.FormatDateTime(DateTime.Now));
      streamWriter.WriteLine(cz.싾쌉());
      foreach (ListViewItem listViewItem in this.lstLog.Items)
        streamWriter.WriteLine(listViewItem.Text);
      streamWriter.Close();
    }

    /// <summary>
    /// Switches the menus and buttons to bEnable, and the customer box and series list to read-only
    /// when bEnable is false. Errors are ignored, and DoEvents repaints the changed controls.
    /// </summary>
    private void EnableDisableControls(
      bool bEnable)
    {
      try
      {
        this.mnuInfo.Enabled = bEnable;
        this.mnuOptions.Enabled = bEnable;
        this.cboCustomer_ReadOnly(!bEnable);
        this.lstSeries_ReadOnly(!bEnable);
        this.btnGetSeries.Enabled = bEnable;
        this.btnSaveLog.Enabled = bEnable;
        this.btnStartGame.Enabled = bEnable;
        Application.DoEvents();
      }
      catch
      {
      }
    }

    private void DisableButtons()
    {
      this.EnableDisableControls(false);
    }

    private void EnableButtons()
    {
      this.EnableDisableControls(true);
    }

    /// <summary>
    /// Does nothing in silent mode or for an empty list. The viewer is opened modeless, so the
    /// caller continues at once.
    /// </summary>
    public void ShowViewer(List<ViewerInfo> data)
    {
      if (Vars.Silent || data.Count <= 0)
        return;
      new frmViewer() { ListURL = data }.Show();
    }

    /// <summary>
    /// Skips a null series and one whose changelog mode is None; otherwise opens a viewer with that
    /// series' changelog URL.
    /// </summary>
    private void ShowChangeLog(SeriesInfo seriesInfo)
    {
      if (seriesInfo == null || seriesInfo.ChangeLogMode == SeriesInfo.ShowMode.None)
        return;
      List<ViewerInfo> viewerInfoList = new List<ViewerInfo>();
      viewerInfoList.Add(new ViewerInfo(seriesInfo.ID, seriesInfo.Name, HttpUrlBuilder.GetChangeLogUrl(seriesInfo.ID), ViewerInfo.ViewerInfoType.Changelog));
      this.ShowViewer(viewerInfoList);
    }

    /// <summary>
    /// Readme counterpart of ShowChangeLog, with the same null and None checks.
    /// </summary>
    public void ShowReadme(SeriesInfo seriesInfo)
    {
      if (seriesInfo == null || seriesInfo.ReadmeMode == SeriesInfo.ShowMode.None)
        return;
      List<ViewerInfo> viewerInfoList = new List<ViewerInfo>();
      viewerInfoList.Add(new ViewerInfo(seriesInfo.ID, seriesInfo.Name, HttpUrlBuilder.GetReadmeUrl(seriesInfo.ID), ViewerInfo.ViewerInfoType.Readme));
      this.ShowViewer(viewerInfoList);
    }

    /// <summary>
    /// Manual mode includes every checked series whose changelog or readme mode is not None,
    /// whatever the stored dates.
    /// </summary>
    public List<ViewerInfo> CollectViewerData(
      bool ChangeLog)
    {
      return this.CollectViewerData(ChangeLog, SeriesInfo.ShowMode.Manual);
    }

    public List<ViewerInfo> CollectViewerData(
      bool ChangeLog,
      SeriesInfo.ShowMode CollectShowMode)
    {
      List<ViewerInfo> viewerInfoList = new List<ViewerInfo>();
      foreach (ListViewItem checkedItem in this.lstSeries.CheckedItems)
      {
        // The item's tag is parsed as a series ID, falling back to 0 when parsing fails. Series
        // the customer has no info for are skipped.
        SeriesInfo seriesInfoById = Vars.CurrentCustomer.GetSeriesInfoByID(Helper.ParseInt(checkedItem.Tag.ToString(), 0));
        if (seriesInfoById != null)
        {
          DateTime dateTime1;
          DateTime dateTime2;
          // Compares the date stored in the ini section for this series with the series' current
          // LastIndexed (changelog) or ReadmeIndex (readme).
          if (ChangeLog)
          {
            dateTime1 = Vars.CurrentCustomer.Ini.ReadDateTime(cz.쌇슫() + seriesInfoById.ID.ToString(), cz.쌇싇());
            dateTime2 = Vars.CurrentCustomer.Series[seriesInfoById.ID].LastIndexed;
          }
          else
          {
            dateTime1 = Vars.CurrentCustomer.Ini.ReadDateTime(cz.쌇슫() + seriesInfoById.ID.ToString(), cz.쌇슜());
            dateTime2 = Vars.CurrentCustomer.Series[seriesInfoById.ID].ReadmeIndex;
          }
          // Outside manual mode, a series passes only when the stored date differs from the
          // current one or was never recorded (DATE_ZERO). A stored date that is equal and
          // non-zero means the series was already shown, and it is skipped.
          if (CollectShowMode == SeriesInfo.ShowMode.Manual || !(dateTime1 == dateTime2) || !(dateTime1 != Vars.DATE_ZERO))
          {
            // Manual mode accepts any mode except None. Every other mode needs the series'
            // changelog or readme mode to equal CollectShowMode exactly.
            if (CollectShowMode == SeriesInfo.ShowMode.Manual)
            {
              if (ChangeLog && seriesInfoById.ChangeLogMode != SeriesInfo.ShowMode.None)
                viewerInfoList.Add(new ViewerInfo(seriesInfoById.ID, seriesInfoById.Name, HttpUrlBuilder.GetChangeLogUrl(seriesInfoById.ID), ViewerInfo.ViewerInfoType.Changelog));
              else if (!ChangeLog && seriesInfoById.ReadmeMode != SeriesInfo.ShowMode.None)
                viewerInfoList.Add(new ViewerInfo(seriesInfoById.ID, seriesInfoById.Name, HttpUrlBuilder.GetReadmeUrl(seriesInfoById.ID), ViewerInfo.ViewerInfoType.Readme));
            }
            else if (ChangeLog && seriesInfoById.ChangeLogMode == CollectShowMode)
              viewerInfoList.Add(new ViewerInfo(seriesInfoById.ID, seriesInfoById.Name, HttpUrlBuilder.GetChangeLogUrl(seriesInfoById.ID), ViewerInfo.ViewerInfoType.Changelog));
            else if (!ChangeLog && seriesInfoById.ReadmeMode == CollectShowMode)
              viewerInfoList.Add(new ViewerInfo(seriesInfoById.ID, seriesInfoById.Name, HttpUrlBuilder.GetReadmeUrl(seriesInfoById.ID), ViewerInfo.ViewerInfoType.Readme));
          }
        }
      }
      return viewerInfoList;
    }

    /// <summary>
    /// Returns the parsed port when it lies in 1024..65535. Otherwise it shows an error naming the
    /// trimmed input and returns 0, which callers get as the failure value.
    /// </summary>
    private int CheckPort(
      string sPort)
    {
      int num = Helper.ParseInt(sPort, 0);
      // Unparseable text becomes 0 and therefore also fails this range check.
      if (num >= 1024 && num <= (int) ushort.MaxValue)
        return num;
      MsgBox.Error(Vars.Lang.GetString(cz.싾쌄(), sPort.Trim()));
      return 0;
    }
  }
}

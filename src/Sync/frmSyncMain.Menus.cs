/*
 * Handles the main window's menus, series list and launch options. The series list and the
 * provider combo box switch to a muted text color when disabled. The series list can be checked in
 * bulk, filtered and resized, and its right-click menu opens a series' readme or changelog or
 * deletes it. Other handlers clear the cache, change the FTP port range and language, downgrade
 * from a beta build, and save game profile, option, join and external-launch choices. Most choices
 * are saved at once to the global Settings store or to the current provider's Ini, and the current
 * provider's Styling colors drive the visual state.
 */
using Sync.Cache;
using Sync.Customer;
using Sync.Files;
using Sync.Game;
using Sync.Utils;
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;
using Sync.Series;
using Sync.Autoupdate;

namespace Sync {
  public partial class frmSyncMain : Form {
    #region Init GUI
    //Form overrides dispose to clean up the component list.
    [DebuggerNonUserCode()]
    protected override void Dispose(bool disposing) {
      // Standard designer dispose: the component container is released only on explicit disposal,
      // never from a finalizer.
      if (disposing && components != null) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void lstSeries_EnabledChanged(object sender, EventArgs e) {
      lstSeries_ReadOnly(!lstSeries.Enabled);
    }

    private void lstSeries_ReadOnly(bool bReadOnly) {
      // The flag is stored before the color changes so other handlers can tell the list is
      // read-only.
      blstSeries_ReadOnly = bReadOnly;
      if (blstSeries_ReadOnly) {
        // Dark text (brightness below 0.5) is lightened by 50 and light text is darkened by 50, so
        // read-only text looks muted on both dark and light themes.
        if (Vars.CurrentCustomer.Styling.TextboxForeColor.GetBrightness() < 0.5f) {
          lstSeries.ForeColor = Helper.LightenColor(Vars.CurrentCustomer.Styling.TextboxForeColor, 50);
        } else {
          lstSeries.ForeColor = Helper.DarkenColor(Vars.CurrentCustomer.Styling.TextboxForeColor, 50);
        }
      } else {
        lstSeries.ForeColor = Vars.CurrentCustomer.Styling.TextboxForeColor;
      }
      // Repaints at once so the new color shows even while a long task blocks the message loop.
      lstSeries.Update();
    }

    private void cboCustomer_ReadOnly(bool bReadOnly) {
      // Works like lstSeries_ReadOnly but reads the styling color once into a local.
      Color clForecolor = Vars.CurrentCustomer.Styling.TextboxForeColor;
      bcboCustomer_ReadOnly = bReadOnly;
      if (bcboCustomer_ReadOnly) {
        if (clForecolor.GetBrightness() < 0.5f) {
          cboCustomer.ForeColor = Helper.LightenColor(clForecolor, 50);
        } else {
          cboCustomer.ForeColor = Helper.DarkenColor(clForecolor, 50);
        }
      } else {
        cboCustomer.ForeColor = clForecolor;
      }
      cboCustomer.Update();
    }

    private void cboCustomer_EnabledChanged(object sender, EventArgs e) {
      cboCustomer_ReadOnly(!cboCustomer.Enabled);
    }

    private void mnuClearCache_Click(object sender, EventArgs e) {
      Vars.Log.Append("mnuClearCache_Click: starting clear cache\r\n");
      // The default button is No, so pressing Enter does not wipe the cache by accident.
      if (MsgBox.QuestionYesNo(Vars.Lang.GetString("ClearcacheSure"), MessageBoxDefaultButton.Button2) == DialogResult.Yes) {
        Vars.Log.Append("mnuClearCache_Click: confirmed\r\n");
        CacheLocal.Clear();
        Vars.Log.Append("mnuClearCache_Click: cleared cache\r\n");
        // All three values are written without saving, then saved together in one Settings.Save
        // call.
        Settings.Set("batmin", 0UL, false);
        Settings.Set("last_checked_apptitle", "", false);
        Settings.Set("last_checked_AutoUpdateRemotePath", "", false);
        Settings.Save();
        Vars.Log.Append("mnuClearCache_Click: reset settings\r\n");
        // Removes the provider-wide myFiles section, then each series' own section and its key
        // inside myFiles, so no cached file state for any known series survives.
        Vars.CurrentCustomer.Ini.DeleteSection("myFiles");
        foreach (SeriesInfo si in Vars.CurrentCustomer.Series.Values) {
          Vars.CurrentCustomer.Ini.DeleteSection("Series_" + si.Name);
          Vars.CurrentCustomer.Ini.DeleteKey("Series_" + si.ID, "myFiles");
        }
        Vars.CurrentCustomer.Ini.Save();
        // Clearing this flag makes the game index be searched for again the next time it is
        // needed.
        Vars.gInfo.GameIndexFound = false;
        Helper.WriteLog(Vars.Lang.GetString("ClearcacheDone"));
      }
      Vars.Log.Append("mnuClearCache_Click: done\r\n");
    }

    private void mnuForceChecksums_Click(object sender, EventArgs e) {
      // Toggles forced checksum checks and mirrors the state in the menu check mark before saving
      // it.
      Vars.ForceChecksums = !Vars.ForceChecksums;
      mnuForceChecksums.Checked = Vars.ForceChecksums;
      Settings.Set("last_checked_force_checksums", Vars.ForceChecksums, true);
    }

    private void mnuFTPActiveEditPortrange_Click(object sender, EventArgs e) {
      var stMin = Vars.FTP_MinPort.ToString();
      var stMax = Vars.FTP_MaxPort.ToString();
      // Asks again until CheckPort gives a nonzero result, which counts as valid, or the user
      // cancels. Cancelling leaves both stored ports unchanged.
      while (1 == 1) {
        if (InputBox.Show(Vars.AppCaption, Vars.Lang.GetString("enterMinRange", Vars.FTP_MinPort), ref stMin) != DialogResult.OK) {
          Vars.Log.Append("mnuFTPActiveEditPortrange_Click: no input, canceled\r\n");
          Helper.WriteLog(Vars.Lang.GetString("ftpRangeCanceled"));
          return;
        } else if (CheckPort(stMin) != 0) {
          break;
        }
      }
      while (1 == 1) {
        if (InputBox.Show(Vars.AppCaption, Vars.Lang.GetString("enterMaxRange", Vars.FTP_MaxPort), ref stMax) != DialogResult.OK) {
          Vars.Log.Append("mnuFTPActiveEditPortrange_Click: no input, canceled\r\n");
          Helper.WriteLog(Vars.Lang.GetString("ftpRangeCanceled"));
          return;
        } else if (CheckPort(stMax) != 0 & CheckPort(stMin) != CheckPort(stMax)) {
          break;
        }
      }
      // The user may enter the ends in either order. For example, min 60000 and max 50000 are
      // stored as 50000 to 60000.
      if (CheckPort(stMin) < CheckPort(stMax)) {
        Vars.FTP_MinPort = CheckPort(stMin);
        Vars.FTP_MaxPort = CheckPort(stMax);
      } else {
        Vars.FTP_MinPort = CheckPort(stMax);
        Vars.FTP_MaxPort = CheckPort(stMin);
      }
      Settings.Set("last_checked_FTP_MinPort", Vars.FTP_MinPort, false);
      Settings.Set("last_checked_FTP_MaxPort", Vars.FTP_MaxPort, false);
      Settings.Save();
      // The menu caption shows the range that is now active.
      mnuFTPActiveEditPortrange.Text = Vars.Lang.GetString("ftpRange", Vars.FTP_MinPort, Vars.FTP_MaxPort);
    }

    private void mnuGerman_Click(object sender, EventArgs e) {
      // Each language item passes a code to mnuLang_UpdateGui. These codes must match the ones
      // compared in mnuLang_SetSelected, or no item gets checked.
      mnuLang_UpdateGui("de");
    }

    private void mnuEnglish_Click(object sender, EventArgs e) {
      mnuLang_UpdateGui("en");
    }

    private void mnuFrench_Click(object sender, EventArgs e) {
      mnuLang_UpdateGui("fr");
    }

    private void mnuItaliano_Click(object sender, EventArgs e) {
      mnuLang_UpdateGui("it");
    }

    private void mnuNetherlands_Click(object sender, EventArgs e) {
      mnuLang_UpdateGui("nl");
    }

    private void mnuNorge_Click(object sender, EventArgs e) {
      mnuLang_UpdateGui("no");
    }

    private void mnuPortuguese_Click(object sender, EventArgs e) {
      mnuLang_UpdateGui("pt");
    }

    private void mnuSpanish_Click(object sender, EventArgs e) {
      mnuLang_UpdateGui("es");
    }

    private void mnuCustomLang_Click(object sender, EventArgs e) {
      mnuLang_UpdateGui("custom");
    }

    private void mnuPolska_Click(object sender, EventArgs e) {
      mnuLang_UpdateGui("pl");
    }

    private void mnuSwedish_Click(object sender, EventArgs e) {
      mnuLang_UpdateGui("se");
    }

    private void mnuEstonia_Click(object sender, EventArgs e) {
      mnuLang_UpdateGui("ee");
    }

    private void mnuGalician_Click(object sender, EventArgs e) {
      mnuLang_UpdateGui("gl");
    }

    private void mnuLang_SetSelected() {
      try {
        // Checks only the item whose code equals the current language. An unknown code leaves
        // every item unchecked.
        mnuLangEN.Checked = Vars.Lang.Language == "en";
        mnuLangDE.Checked = Vars.Lang.Language == "de";
        mnuLangFR.Checked = Vars.Lang.Language == "fr";
        mnuLangNL.Checked = Vars.Lang.Language == "nl";
        mnuLangES.Checked = Vars.Lang.Language == "es";
        mnuLangNO.Checked = Vars.Lang.Language == "no";
        mnuLangPL.Checked = Vars.Lang.Language == "pl";
        mnuLangPT.Checked = Vars.Lang.Language == "pt";
        mnuLangIT.Checked = Vars.Lang.Language == "it";
        mnuLangSE.Checked = Vars.Lang.Language == "se";
        mnuLangEE.Checked = Vars.Lang.Language == "ee";
        mnuLangGL.Checked = Vars.Lang.Language == "gl";
        mnuLangCustom.Checked = Vars.Lang.Language == "custom";
      } catch {
      }
    }

    private void mnuOptions_DropDownOpened(object sender, EventArgs e) {
      // While the drop-down is open, the top item borrows the color of one of its child items.
      // Closing it restores the provider's styling color.
      mnuOptions.ForeColor = mnuLang.ForeColor;
    }

    private void mnuOptions_DropDownClosed(object sender, EventArgs e) {
      mnuOptions.ForeColor = Vars.CurrentCustomer.Styling.ForeColor;
    }

    private void mnuInfo_DropDownClosed(object sender, EventArgs e) {
      mnuInfo.ForeColor = Vars.CurrentCustomer.Styling.ForeColor;
    }

    private void mnuInfo_DropDownOpened(object sender, EventArgs e) {
      mnuInfo.ForeColor = mnuCheckNewVersion.ForeColor;
    }

    private void lstSeries_KeyDown(object sender, KeyEventArgs e) {
      // Ctrl+A toggles in bulk. If any row is unchecked, all rows are checked; only when all are
      // checked are they all cleared. Example: 3 of 5 checked leads to all 5 checked.
      if (e.Control & e.KeyCode == Keys.A) {
        if (lstSeries.CheckedItems.Count < lstSeries.Items.Count) {
          lstSeries_CheckAll(true);
        } else {
          lstSeries_CheckAll(false);
        }
      }
    }

    public void lstSeries_CheckAll(bool check) {
      for (int i = 0; i < lstSeries.Items.Count; i++) {
        lstSeries.Items[i].Checked = check;
      }
    }

    private void mnuViewReadme_Click(object sender, EventArgs e) {
      // Passing false collects readme data and passing true collects changelog data. The viewer
      // opens only when something was collected.
      var stuff = CollectViewerData(false);
      if (stuff.Count > 0) {
        ShowViewer(stuff);
      }
    }

    private void mnuViewChangeLog_Click(object sender, EventArgs e) {
      var stuff = CollectViewerData(true);
      if (stuff.Count > 0) {
        ShowViewer(stuff);
      }
    }

    private void lstSeries_MouseClick(object sender, MouseEventArgs e) {
      // The context state is reset on every click, so a left click or a click on empty space
      // leaves ctxSeries at 0 and the context actions disabled.
      ctxSeries = 0;
      mnuViewChangeLogContext.Enabled = false;
      mnuViewReadmeContext.Enabled = false;
      mnuSeriesDelete.Enabled = false;
      if (e.Button == MouseButtons.Right) {
        // Right-clicking a row first clears the old selection and then selects only that row, so
        // later handlers that read SelectedIndices act on this row.
        lstSeries.SelectedIndices.Clear();
        var clickedItem = lstSeries.GetItemAt(e.X, e.Y);
        if (clickedItem != null) {
          mnuSeriesDelete.Enabled = true;
          clickedItem.Selected = true;
          // The row's Tag holds the series ID. A tag that fails to parse gives 0, which leaves the
          // readme and changelog entries disabled while delete stays enabled.
          ctxSeries = Helper.ParseInt(clickedItem.Tag.ToString(), 0);
          if (ctxSeries > 0) {
            mnuViewChangeLogContext.Enabled = Vars.CurrentCustomer.Series[ctxSeries].ChangeLogMode != SeriesInfo.ShowMode.None;
            mnuViewReadmeContext.Enabled = Vars.CurrentCustomer.Series[ctxSeries].ReadmeMode != SeriesInfo.ShowMode.None;
          }
          contextSeries.Show(lstSeries, e.Location);
        }
      }
    }

    private void btnStartGame_SetCaption(string servername) {
      // A chosen server name sets the launch caption. Otherwise the caption names the game, with a
      // "+" added when the dedicated filter is on and a dedicated server can be started.
      if (servername.Length > 0) {
        btnStartGame.Text = Vars.Lang.GetString("LaunchServername", servername);
      } else {
        btnStartGame.Text = Vars.Lang.GetString("Launch", Vars.gInfo.Title);
        if (Vars.UseDediFilter && Vars.gInfo.DediCanBeStarted) {
          btnStartGame.Text += "+";
        }
      }
      Helper.SetToolTip(tt, btnStartGame, btnStartGame.Text);
    }

    private void mnuViewChangeLogContext_Click(object sender, EventArgs e) {
      // Uses the ID stored by the right-click, then clears it so a stale ID is not reused.
      ShowChangeLog(Vars.CurrentCustomer.GetSeriesInfoByID(ctxSeries));
      ctxSeries = 0;
    }

    private void mnuViewReadmeContext_Click(object sender, EventArgs e) {
      ShowReadme(Vars.CurrentCustomer.GetSeriesInfoByID(ctxSeries));
      ctxSeries = 0;
    }

    private void mnuSeriesDelete_Click(object sender, EventArgs e) {
      if (lstSeries.SelectedIndices.Count > 0) {
        // Unchecks every row and checks only the first selected one before the delete runs.
        lstSeries_CheckAll(false);
        lstSeries.Items[lstSeries.SelectedIndices[0]].Checked = true;
        // Run-state flags are reset before the work starts so earlier stop or error states do not
        // cut it short.
        Vars.IsAppOpen = true;
        Vars.IsUserStopped = false;
        Vars.IsErrorStopped = false;
        try {
          var selCust = getSelectedCustomer();
          // Nothing is done when no provider is selected.
          if (selCust != null) {
            Syncer sync = new Syncer(selCust);
            sync.DeleteSeries();
            return;
          }
        } catch {
        } finally {
          ResetProgress();
          ctxSeries = 0;
        }
      }
    }

    private void mnuContextGame_Click(object sender, EventArgs e) {
      ToolStripMenuItem item = (ToolStripMenuItem)sender;
      GameContextTag tag = (GameContextTag)item.Tag;
      // "uncheck" is true when the clicked item was unchecked before this click.
      bool uncheck = !item.Checked;
      if (tag.Type == "Profile") {
        // A profile is saved only when it was not already checked. The loop below then leaves
        // exactly the clicked profile checked.
        if (uncheck) {
          item.Checked = uncheck;
          Vars.CurrentCustomer.Ini.Write("game." + Vars.gInfo.Sim, "profile", tag.Name);
        }
        foreach (ToolStripMenuItem iter in mnuContextGameProfile.DropDownItems) {
          iter.Checked = iter == item;
        }
      }
      if (tag.Type == "Option") {
        // Options toggle. For an exclusive option the loop below checks only the clicked item, so
        // clicking an exclusive option that is already checked leaves it checked.
        item.Checked = !item.Checked;
        if (Vars.gInfo.Options[tag.Name].SaveToIni) {
          Vars.CurrentCustomer.Ini.Write($"game.{Vars.gInfo.Sim}", $"option.{tag.Name}", item.Checked);
        }
        if (Vars.gInfo.Options[tag.Name].IsExclusive) {
          foreach (ToolStripMenuItem iter in mnuContextGameOption.DropDownItems) {
            GameContextTag iterTag = (GameContextTag)iter.Tag;
            iter.Checked = iter == item;
            if (Vars.gInfo.Options[iterTag.Name].SaveToIni) {
              Vars.CurrentCustomer.Ini.Write($"game.{Vars.gInfo.Sim}", $"option.{iterTag.Name}", iter.Checked);
            }
          }
        }
      }
      if (tag.Type == "Join") {
        // The launch caption shows the entry's text, or falls back to the game title for the
        // "None" entry.
        if (tag.ToString() != "None") {
          btnStartGame_SetCaption(item.Text);
        } else {
          btnStartGame_SetCaption("");
        }
        // Clicking the join entry that is already checked moves the check to the first join entry
        // and stores the tag name under "server". Clicking an unchecked entry checks it and stores
        // the name under "join".
        if (!uncheck & tag.ToString() != "None") {
          item = (ToolStripMenuItem)mnuContextGameJoin.DropDownItems[0];
          item.Checked = true;
          Vars.CurrentCustomer.Ini.Write("game." + Vars.gInfo.Sim, "server", tag.Name);
        } else if (uncheck) {
          item.Checked = uncheck;
          Vars.CurrentCustomer.Ini.Write("game." + Vars.gInfo.Sim, "join", tag.Name);
        }
        Vars.CurrentCustomer.Ini.Save();
        // A server password can be set only when a real join entry is chosen.
        mnuContextGameSetServerPassword.Enabled = tag.ToString() != "None";
        // Unchecks every join entry except the one now checked. That entry may be the first entry
        // picked above instead of the clicked one.
        foreach (ToolStripMenuItem iter in mnuContextGameJoin.DropDownItems) {
          if (iter != item) {
            if (iter.Checked) {
              iter.Checked = false;
            }
          }
        }
      }
      Vars.CurrentCustomer.Ini.Save();
    }

    private void mnuContextGameSetServerPassword_Click(object sender, EventArgs e) {
      String sSelectedServer = "";
      String sServerPassword = "";
      String sSelectedProfile = "";
      // A password can only be stored in a game profile, so nothing is done without one.
      if (Vars.gInfo.Profiles.Count == 0) {
        MsgBox.Info(Vars.Lang.GetString("PasswordNotAllowed"));
        return;
      }
      foreach (ToolStripMenuItem item in mnuContextGameJoin.DropDownItems) {
        GameContextTag tag = (GameContextTag)item.Tag;
        if (item.Checked) {
          sSelectedServer = tag.Name;
        }
      }
      foreach (ToolStripMenuItem item in mnuContextGameProfile.DropDownItems) {
        GameContextTag tag = (GameContextTag)item.Tag;
        if (item.Checked) {
          sSelectedProfile = tag.Name;
        }
      }
      // The "Recent" entry has no DediServers record, so the password stays empty for it.
      if (sSelectedServer != "" & sSelectedServer != "Recent") {
        sServerPassword = Vars.CurrentCustomer.DediServers[sSelectedServer].Password;
      }
      // When no profile is checked, the first profile is used.
      if (sSelectedProfile == "" & Vars.gInfo.Profiles.Count > 0) {
        sSelectedProfile = Vars.gInfo.Profiles.Keys.First().ToString();
      }
      if (sSelectedProfile != "") {
        // The password may be empty. That happens when no server or "Recent" is chosen, and the
        // empty value is still written to the profile.
        Vars.gInfo.Profiles[sSelectedProfile].UpdateDediJoinPassword(sServerPassword);
        MsgBox.Info(Vars.Lang.GetString("ServerPasswordHasbeenSaved", sServerPassword));
      } else {
        MsgBox.Error(Vars.Lang.GetString("NoProfileToWrite"));
      }
    }


    private void mnuSelectAll_Click(object sender, EventArgs e) {
      lstSeries_CheckAll(true);
    }

    private void mnuSelectNone_Click(object sender, EventArgs e) {
      lstSeries_CheckAll(false);
    }

    private void mnuSelectInvert_Click(object sender, EventArgs e) {
      // Flips each row on its own, so 2 of 5 checked becomes the other 3.
      for (int i = 0; i < lstSeries.Items.Count; i++) {
        lstSeries.Items[i].Checked = !lstSeries.Items[i].Checked;
      }
    }
    private void mnuSeriesFilter_Click(object sender, EventArgs e) {
      // The last filter text fills the prompt so it can be edited. Cancel keeps the current
      // filter.
      var txt = sLastSeriesFilter;
      if (InputBox.Show(Vars.Lang.GetString("FilterList"), Vars.Lang.GetString("enterKeyword"), ref txt) == DialogResult.OK) {
        // The trimmed text is stored both as the active filter and as the prefill for next time,
        // then the list is rebuilt.
        Vars.SeriesFilter = sLastSeriesFilter = txt.Trim();
        FillSeriesBox(false);
      }
    }

    private void mnuSeriesFilterClear_Click(object sender, EventArgs e) {
      Vars.SeriesFilter = "";
      Vars.Log.Append("mnuSeriesFilterClear_Click: series-filter cleared.\r\n");
      Helper.WriteLog(Vars.Lang.GetString("FilterListCleared"));
      FillSeriesBox(false);
    }

    private void btnResize_Click(object sender, EventArgs e) {
      Resize_lstSeries();
    }

    private void Resize_lstSeries() {
      Resize_lstSeries(false);
    }
    private void Resize_lstSeries(bool minimize) {
      try {
        lstSeries.BeginUpdate();
        // Any height above the minimum counts as expanded and shrinks the list. Otherwise it
        // grows. Passing minimize as true always shrinks it. The single | evaluates both sides.
        if (lstSeries.Height > lstSeriesMinSize.Height | minimize) {
          lstSeries.Size = lstSeriesMinSize;
          btnResize.Text = "△";
          Helper.SetToolTip(tt, btnResize, Vars.Lang.GetString("Ttp_ResizeListMax"));
        } else {
          lstSeries.Size = lstSeriesMaxSize;
          btnResize.Text = "▽";
          Helper.SetToolTip(tt, btnResize, Vars.Lang.GetString("Ttp_ResizeListMin"));
        }
        // The single column fills the list width, less 23 pixels.
        columnHeader1.Width = lstSeries.Width - 23;
      } catch (Exception ex) {
        Vars.Log.Append("Resize_lstSeries: " + ex.Message + Helper.GetStackTrace(ex.StackTrace));
      } finally {
        // EndUpdate has its own try so a failure there cannot hide the first exception or stop the
        // list from redrawing.
        try {
          lstSeries.EndUpdate();
        } catch {
        }
      }
    }

    private void mnuProtectedFilesInfo_Click(object sender, EventArgs e) {
      var sync = new Syncer(Vars.CurrentCustomer);
      var protectedSeries = sync.GetProtectedFiles();
      string list = Vars.Lang.GetString("none");
      if (protectedSeries.Count > 0) {
        // The protected series are joined with commas. An empty result shows the localized word
        // for none.
        list = string.Join(", ", protectedSeries.ToArray());
      }
      MsgBox.Info(Vars.Lang.GetString("Protectedfiles") + ": " + list);
    }

    private void lstSeries_MouseDown(object sender, MouseEventArgs e) {
      // Disables the context actions on every press. lstSeries_MouseClick enables them again only
      // for a row that was right-clicked.
      mnuViewChangeLogContext.Enabled = false;
      mnuViewReadmeContext.Enabled = false;
      mnuSeriesDelete.Enabled = false;
    }

    private void mnuDowngradeBeta_Click(object sender, EventArgs e) {
      // The default button is Yes. Any answer other than No continues.
      if (MsgBox.QuestionYesNo(Vars.Lang.GetString("DowngradeBeta"), MessageBoxDefaultButton.Button1) == DialogResult.No) {
        return;
      }
      try {
        Vars.Log.Append("UpdateBeta: update beta start\r\n");
        FormHelper.Info_Show(Vars.Lang.GetString("PleaseWait"), false);
        // The fourth argument is true in both calls. Going by the log messages, the second
        // argument false runs the download and true runs the extract.
        if (AutoUpdate.UpdateFiles(Vars.AutoUpdateRemotePath, false,Vars.AppTitle, true)) {
          Vars.Log.Append("UpdateBeta: files downloaded\r\n");
          FormHelper.Info_SetMessage("Update to " + AutoUpdate.UpdateDetails);
          // Blocks the UI thread for 3 seconds so the update details can be read.
          Thread.Sleep(3000);
          FormHelper.Info_SetMessage(Vars.Lang.GetString("PleaseWait"));
          Vars.Log.Append("UpdateBeta: start-extract\r\n");
          if (AutoUpdate.UpdateFiles(Vars.AutoUpdateRemotePath, true, Vars.AppTitle, true)) {
            // After a successful extract the cache is cleared, the user is told to restart, and
            // the app exits.
            CacheLocal.Clear();
            Vars.Log.Append("UpdateBeta: done\r\n");
            FormHelper.Info_SetMessage(Vars.Lang.GetString("PleaseWait"));
            Application.DoEvents();
            FormHelper.Info_Close();
            BringToFront();
            MsgBox.Info(Vars.Lang.GetString("UpdateRestart"));
            Application.Exit();
            // Application.Exit does not stop this method, so this call still runs before the
            // return.
            PowerClass.AllowAll();
            return;
          } else {
            Vars.Log.Append("UpdateBeta: Error extracting files\r\n");
            FormHelper.Info_SetMessage(Vars.Lang.GetString("updateExtractFailed"));
            Thread.Sleep(5000);
          }
        } else {
          Vars.Log.Append("UpdateBeta: Error downloading files, cancelled\r\n");
          FormHelper.Info_SetMessage(Vars.Lang.GetString("updateDownloadFailed"));
          // After a failed download the update's leftover files are removed. After a failed
          // extract they are kept.
          AutoUpdate.CleanUp(Vars.AppTitle);
          Thread.Sleep(2000);
        }
        return;
      } catch (Exception ex) {
        MsgBox.Error(Vars.Lang.GetString("updateExtractFailed"), ex.Message);
        return;
      } finally {
        // Runs on every path, including the success return and exceptions, so the wait window is
        // always closed.
        Application.DoEvents();
        FormHelper.Info_Close();
      }
    }

    private void mnuContextExternalGame_Click(object sender, EventArgs e) {
      // Toggles launching the game externally and saves the Ini at once so the choice is kept even
      // if the app closes early.
      mnuContextExternalGame.Checked = !mnuContextExternalGame.Checked;
      Vars.CurrentCustomer.Ini.Write("customersettings", "launchgameexternal", mnuContextExternalGame.Checked);
      Vars.CurrentCustomer.Ini.Save();
    }

    private void mnuContextExternalSync_Click(object sender, EventArgs e) {
      // Works the same way for starting the sync externally.
      mnuContextExternalSync.Checked = !mnuContextExternalSync.Checked;
      Vars.CurrentCustomer.Ini.Write("customersettings", "startsyncexternal", mnuContextExternalSync.Checked);
      Vars.CurrentCustomer.Ini.Save();
    }

    private void mnuContextScanUtilitiesOnStartup_Click(object sender, EventArgs e) {
      mnuContextScanUtilitiesOnStartup.Checked = !mnuContextScanUtilitiesOnStartup.Checked;
      // This choice goes to the global Settings store, not the provider's Ini, so it applies to
      // every provider.
      Settings.Set("scanutilities.autostart", mnuContextScanUtilitiesOnStartup.Checked, true);
    }
    #endregion
  }
}

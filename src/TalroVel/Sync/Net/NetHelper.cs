/*
 * Decides what happens when a local file that is to be overwritten or deleted is read-only. The
 * global Vars.ReadOnlyMode, or for overwrites a per-file mode, chooses between asking, keeping the
 * file and clearing the attribute. Asking opens a dialog whose answer can be stored globally
 * through its checkbox. The result tells the caller to proceed, skip, skip with an error, or
 * abort. A file that is not read-only always yields Overwrite.
 */
using EnterpriseDT.Net.Ftp;
using TalroVel.Sync.Files;
using TalroVel.Sync.Utils;
using System.Text;
using System.Windows.Forms;

namespace TalroVel.Sync.Net
{
    public class NetHelper
    {
        public enum ReadOnlyModes
        {
            Ask,
            Keep,
            Overwrite
        }

        /// <summary>
        /// Overwrite means go ahead, also when the file was never read-only. Keep is a skip without
        /// error, SkipError is a skip after the attribute could not be cleared, and Abort is a user
        /// cancel.
        /// </summary>
        public enum CheckReadOnlyResult
        {
            Overwrite,
            Keep,
            SkipError,
            Abort
        }

        /// <summary>
        /// Selects the dialog wording; only Overwrite lets a file's own mode override the global
        /// one.
        /// </summary>
        internal enum DialogType
        {
            Overwrite,
            Delete,
        }


        /// <summary>
        /// Wraps the SyncFileExt in a FileObject and runs the same check.
        /// </summary>
        internal static CheckReadOnlyResult CheckReadOnly(SyncFileExt syncFile, int threadNr, DialogType dlgType)
        {
            return CheckReadOnly(new FileObject(syncFile), threadNr, dlgType);
        }

        internal static CheckReadOnlyResult CheckReadOnly(FileObject fo, int threadNr, DialogType dlgType)
        {
            if (IOHelper.FileIsReadOnly(fo.LocalFullFile))
            {
                ReadOnlyModes readOnlyMode = Vars.ReadOnlyMode;
                // A per-file mode of Ask defers to the global setting.
                if (dlgType == DialogType.Overwrite && fo.ReadOnlyMode != ReadOnlyModes.Ask)
                {
                    readOnlyMode = fo.ReadOnlyMode;
                }
                if (readOnlyMode == ReadOnlyModes.Ask)
                {
                    bool skipAll = false;
                    DialogResult ret;
                    if (dlgType == DialogType.Overwrite)
                    {
                        ret = DialogBox.ShowWithCheckbox(Vars.Lang.GetString(StrRes.READONLY_CONFLICT),
                                                         Vars.Lang.GetString(StrRes.READONLY_OVERWRITE, fo.LocalFullFile),
                                                         Vars.Lang.GetString(StrRes.READONLY_SKIP_OR_OVERWRITE),
                                                         ref skipAll,
                                                         Vars.Lang.GetString(StrRes.READONLY_OVERWRITE_WITHOUT_SKIPPING),
                                                         Vars.Lang.GetString(StrRes.READONLY_SKIP),
                                                         Vars.Lang.GetString(StrRes.READONLY_ABORT));
                    }
                    else
                    {
                        ret = DialogBox.ShowWithCheckbox(Vars.Lang.GetString(StrRes.READONLY_CONFLICT),
                                                         Vars.Lang.GetString(StrRes.READONLY_ERASE, fo.LocalFullFile),
                                                         Vars.Lang.GetString(StrRes.READONLY_DELETE_OR_SKIP),
                                                         ref skipAll,
                                                         Vars.Lang.GetString(StrRes.READONLY_DELETE_WITHOUT_SKIPPING),
                                                         Vars.Lang.GetString(StrRes.READONLY_SKIP),
                                                         Vars.Lang.GetString(StrRes.READONLY_ABORT));
                    }
                    // Cancel stops the whole run by setting Vars.IsUserStopped. Yes means
                    // overwrite or delete; No means keep the file.
                    switch (ret)
                    {
                        case DialogResult.Cancel:
                            {
                                // Thread number 0 gets no prefix in the log line.
                                Vars.Log.Append((threadNr == 0 ? string.Empty : threadNr.ToString() + ": ") + "Проверка на только чтение: прервать: " + fo.LocalFullFile);
                                Helper.WriteAsyncLog(threadNr, Vars.Lang.GetString(StrRes.ERROR_FILE_TRANSFER, fo.LocalFolder, fo.FileName)
                                    + Vars.Lang.GetStringIf(StrRes.ERROR_TRANSFER_ABORT_BY_USER, true, " ", string.Empty, Vars.Lang.GetString(StrRes.READONLY_ABORT))
                                    + Vars.Lang.GetStringIf(StrRes.REFERENCE, true, " ", string.Empty), true);
                                Vars.IsUserStopped = true;
                                return CheckReadOnlyResult.Abort;
                            }

                        case DialogResult.Yes: readOnlyMode = ReadOnlyModes.Overwrite; break;
                        case DialogResult.No: readOnlyMode = ReadOnlyModes.Keep; break;
                    }
                    // The checkbox stores the choice globally so later conflicts use it without
                    // asking. A Cancel returns before this point, so it is never stored.
                    if (skipAll)
                    {
                        Vars.ReadOnlyMode = readOnlyMode;
                    }
                }
                if (readOnlyMode != ReadOnlyModes.Keep)
                {
                    if (readOnlyMode == ReadOnlyModes.Overwrite)
                    {
                        // If the attribute cannot be cleared, the file is skipped and the run is
                        // marked as finished with errors.
                        if (!IOHelper.FileResetReadOnly(fo.LocalFullFile))
                        {
                            Vars.Log.Append((threadNr == 0 ? string.Empty : threadNr.ToString() + ": ") + "Проверка на только чтение: не удалось удалить атрибут " + fo.LocalFullFile);
                            Helper.WriteAsyncLog(threadNr, Vars.Lang.GetString(StrRes.ERROR_FILE_TRANSFER, fo.LocalFolder, fo.FileName)
                                   + Vars.Lang.GetStringIf(StrRes.ERROR_TRANSFER_ABORT_BY_USER, true, " ", string.Empty, Vars.Lang.GetString(StrRes.READONLY_ABORT)), true);
                            Vars.FinishedWithErrors = true;
                            return CheckReadOnlyResult.SkipError;
                        }
                    }
                }
                else
                {
                    Vars.Log.Append((threadNr == 0 ? string.Empty : threadNr.ToString() + ": ") + "Проверка на только чтение: пропуск файла " + fo.LocalFullFile);
                    // Keep is reported to the user log with the error flag off.
                    Helper.WriteAsyncLog(threadNr, Vars.Lang.GetString(StrRes.ERROR_ARCHIVE_TRANSFERRED, fo.LocalFolder, fo.FileName), false);
                    return CheckReadOnlyResult.Keep;
                }
            }
            return CheckReadOnlyResult.Overwrite;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using EnterpriseDT.Net.Ftp;
using TalroVel.Sync;
using TalroVel.Sync.Files;
using TalroVel.Sync.Utils;

namespace TalroVel.Sync.Net
{
	internal partial class AsyncFTP2 : AsyncBase
	{
		private string _cwd = "";
		private bool _didCheckCompressFolder;
		private FTPFile[] _fileInfo;
		private bool _isDownloading;

		public AsyncFTP2(ref Queue<FileObject> queue, int ftp_timeout, bool requestCompressed) : base(queue, ftp_timeout, requestCompressed, ClassType.FTP)
		{
			Vars.Log.Append(_DBG_START + _className + _PERIOD + System.Reflection.MethodBase.GetCurrentMethod().Name);
			Vars.Log.Append(N(216), ftp_timeout);

			_ftp.BytesTransferred += BytesTransferred_EventHandler;
			_ftp.Downloaded += Downloaded_EventHandler;

			Vars.Log.Append(_DBG_END + _className + _PERIOD + System.Reflection.MethodBase.GetCurrentMethod().Name);
		}

		#region Methods

		public void Download(int ThreadNr)
		{
			Vars.Log.Append(ThreadNr + N(222));
			_lastError = "";
			_isRunning = true;
			_isStopping = false;
			Vars.IsUserStopped = false;
			Vars.IsErrorStopped = false;
			_step = N(223);
			_threadNr = ThreadNr;
			_isSuccess = false;
			ProcessDownloadResult result = ProcessDownloadResult.OK;
			bool bQueueEmpty = false;


			try
			{
				while (true)
				{
					_lastError = "";
					TYPE_ERROR err = TYPE_ERROR.None;
					_isDownloading = false;

					// Get next entry to download
					_step = N(224);
					lock (AsyncBase._locker)
					{
						if ((_fileObject = GetNextItem(false)) == null)
						{
							bQueueEmpty = true;
							return;
						}
					}

					if (Helper.CheckAbort(_className + N(225)))
						return;

					// Connect to FTP server
					_step = N(226);
					if (!ftp_connect(false))
					{
						FinishedWithErrors = true;
						return;
					}

					_doCompressed = CheckCompressedFolder(_doCompressed);

					// Set a few diagnostic vars
					_step = N(227);
					_fileSizeOriginal = _fileObject.Size;
					_fileSizeCurrent = _fileSizeOriginal;

					lock (AsyncBase._locker)
					{
						// Add entry to transferred series if it doesn't exist, 
						// in order to show something in form
						if (!Vars.listTransferredSeriesSize.ContainsKey(_fileObject.SeriesId))
							Vars.listTransferredSeriesSize.Add(_fileObject.SeriesId, 0);

						if (!Vars.listTransferredSeriesSizeZ.ContainsKey(_fileObject.SeriesId))
							Vars.listTransferredSeriesSizeZ.Add(_fileObject.SeriesId, 0);
					}

					// Start download, decompress or move/copy
					// only if no skipfile is given
					if (!_fileObject.SkipFile)
					{
						if (_fileObject.Error.Length > 0)
						{
							// error occured on client side
							_lastError = _fileObject.Error;
							return;
						}

						bool bDoCompressed = !_fileObject.ForceUncompressed && _doCompressed;

						if (Helper.CheckAbort(_className + N(225)))
						{
							break;
						}

						try
						{
							lock (AsyncBase._locker)
							{
								// Create directory if it doesn't exist and it
								// is the first file in the folder
								result = PrepareDownload();
							}
							// Next skips to the following queue item without downloading this one;
							// Error leaves the loop, and the outer finally then closes the
							// connection and cleans up.
							if (result == ProcessDownloadResult.Next) continue;
							if (result == ProcessDownloadResult.Error) break;

							Stopwatch stDownloadTimer = Stopwatch.StartNew();

							// Do download - check compressed first and then uncompressed
							result = DoDownload(bDoCompressed, _fileObject.RemoteFullFile);
							stDownloadTimer.Stop();
							TimeSpan elapsedDownloadTime = stDownloadTimer.Elapsed;

							switch (result)
							{
								case ProcessDownloadResult.Error:
									return;
								case ProcessDownloadResult.Next:
									continue;
								case ProcessDownloadResult.RetryNormal:
									// A missing compressed copy is not final: the item goes back
									// on the shared queue with ForceUncompressed set, so the next
									// attempt takes the normal file.
									_fileObject.ForceUncompressed = true;
									lock (AsyncBase._locker)
									{
										_fileQueue.Enqueue(_fileObject);
									}
									continue;
								default:
									if (Helper.CheckAbort(_className + N(229)))
										return;

									// Decompress first, copy/move or finish processing
									result = ProcessDownload(bDoCompressed, false);

									if (Helper.CheckAbort(_className + N(230)))
										return;

									switch (result)
									{
										case ProcessDownloadResult.RetryNormal:
											_fileObject.ForceUncompressed = true;
											lock (AsyncBase._locker) { _fileQueue.Enqueue(_fileObject); }
											continue;
										case ProcessDownloadResult.Next:
											continue;
										case ProcessDownloadResult.Error:
											return;
									}

									// Update transfer statistics
									_step = N(231);
									lock (AsyncBase._locker)
									{
										UpdateDownloadStats(bDoCompressed, _fileObject.RemoteFullFile, elapsedDownloadTime);
									}
									break;
							}
						}
						catch (Exception ex)
						{
							// HandleError increments DownloadCounter, so each Retry re-enqueue
							// counts toward Vars.FTP_MaxNumReconnect and a file cannot cycle
							// forever on temporary errors.
							err = HandleError(ex);
							switch (err)
							{
								case TYPE_ERROR.Fatal:
								case TYPE_ERROR.Cancel:
									return;
								case TYPE_ERROR.Next:
									continue;
								case TYPE_ERROR.Retry:
									lock (AsyncBase._locker) { _fileQueue.Enqueue(_fileObject); }
									continue;
								case TYPE_ERROR.Uncompressed:
									err = TYPE_ERROR.None;
									_fileObject.ForceUncompressed = true;
									lock (AsyncBase._locker) { _fileQueue.Enqueue(_fileObject); }
									continue;
							}
						}
						finally
						{
							// Clean up locale temp directory
							CleanupLocalFiles(false);

							// In case of error, write a log message
							//  just in case LogDownload didn't cathc it 
							//  because the error happended in the copy or
							//  rename process
							if (_lastError != "" && err != TYPE_ERROR.None && err != TYPE_ERROR.Cancel)
							{
								Vars.Log.AppendError(_threadNr + N(232), _lastError);
								WriteLog(Vars.Lang.GetString(967, _fileObject.LocalFolder, _fileObject.FileName) + Vars.Lang.GetStringIf(157, true, N(233), "", _lastError), true);

								if (!Helper.CheckAbort(_className + N(225))
									&& err == TYPE_ERROR.Fatal)
								{
									// prevent subsequent tasks from processing since they would
									// produce the same error
									Vars.IsErrorStopped = true;
									// Vars.IsMessageShown keeps several threads failing at once
									// from each opening a message box.
									if (!Vars.IsMessageShown && !Vars.Silent)
									{
										MsgBox.Error(
											Vars.Lang.GetString(967, _fileObject.LocalFolder, _fileObject.FileName) +
											Vars.Lang.GetStringIf(157, true, N(233), N(233), _lastError) +
											Vars.Lang.GetString(237)
										);
									}
								}
							}
						}

						// In case of an error, recreate the queue item and enqueue it again
						if (_errType == TYPE_ERROR.Uncompressed)
						{
							_fileObject.ForceUncompressed = true;
							lock (AsyncBase._locker) { _fileQueue.Enqueue(_fileObject); }
						}
						else if (_errType != TYPE_ERROR.Next)
						{
							// Set file to same date as at the FTP server
							if (IOHelper.FileExists(_fileObject.LocalFullFile))
							{
								if (!Helper.SetFiledate(_fileObject, true, _threadNr))
								{
									Helper.WriteLog(Vars.Lang.GetString(238), true);
								}
							}

							// Stop operation
							if (Helper.CheckAbort(_className + N(225)))
								break;
						}
					} // if skipFile
				} // while(true)
			}
			finally
			{
				// Runs on every exit from the loop, including a normal return when the queue is
				// empty, so the FTP connection is always closed and disposed here.
				if (_ftp != null)
				{
					ftp_close();
					_ftp.Dispose();
					_ftp = null;
				}

				// Cleanup remaining local files
				CleanupLocalFiles(true);

				// Only a worker that emptied the queue succeeded; _lastError carries a failure.
				_isSuccess = bQueueEmpty;
				_isRunning = false;
				Vars.Log.Append(_threadNr + N(240));
			}
		}

		private ProcessDownloadResult DoDownload(bool bDoCompressed, string sRemoteFile)
		{
			_step = N(241);
			_lastError = "";
			_isDownloadComplete = false;
			Vars.Log.Append(_threadNr + N(242) + _fileObject.FileName + N(243) + _fileObject.DownloadCounter);

			if (sRemoteFile.Length == 0)
			{
				WriteLog(N(244) + _fileObject.FileName, true);
				Vars.Log.Append(N(244) + _fileObject.ToString());
				return ProcessDownloadResult.Error;
			}

			// Check operation code
			if (!_supportsNormalFiles && !bDoCompressed)
			{
				WriteLog(N(246), true);
				Vars.Log.Append(N(246));
				return ProcessDownloadResult.Error;
			}

			// A non-short-circuit & is used, but both operands are plain bools, so the result is
			// the same as with &&.
			if (!_supportsCompressedFiles & bDoCompressed)
			{
				Vars.Log.Append(N(248));
				// Clearing _doCompressed makes every later file on this worker go straight to the
				// uncompressed path.
				_doCompressed = false;
				return ProcessDownloadResult.RetryNormal;
			}

			string sLocalFile = _fileObject.LocalTempFile;
			string sRemData = Helper.ConvertEncoding(_fileObject.RemoteFullFile);
			_wasDownloadCompressed = false;
			if (bDoCompressed)
			{
				// Only the compressed path needs the size listing, since the compressed file's
				// size differs from the queued original size used for progress.
				if (!GetRemoteFileSize())
				{
					return ProcessDownloadResult.RetryNormal;
				}

				sLocalFile = _fileObject.LocalCompressed;
				sRemData = Helper.ConvertEncoding(_fileObject.RemoteCompressedFullFile);
				_wasDownloadCompressed = true;
			}

			_step = N(249);
			_isDownloading = true;
			// DownloadFile blocks until the transfer ends; the Downloaded event sets
			// _isDownloadComplete, which is why the short sleep follows.
			_ftp.DownloadFile(sLocalFile, sRemData);

			// And sleep 100ms to allow the event to trigger.
			Sleep(100);
			// Cleared so that BytesTransferred events arriving late do not overwrite the progress
			// entry for this thread.
			_isDownloading = false;

			return ProcessDownloadResult.OK;
		}

		public void AsyncClose(IAsyncResult result)
		{
			if (_ftp != null && _ftp.IsConnected)
			{
				ftp_close();
			}
			_isRunning = false;
		}


		private bool CheckCompressedFolder(bool bDoCompressed)
		{
			// Check if compressed directory exists - do it once
			if (bDoCompressed && !_didCheckCompressFolder)
			{
				try
				{
					// The compressed folder is checked only once per worker; any failure of the
					// check disables compressed downloads for the rest of the run.
					bDoCompressed = _ftp.DirectoryExists(N(250));
				}
				catch
				{
					bDoCompressed = false;
				}
			}
			// Set even when compression was not requested, so a later request is never checked and
			// keeps its incoming value.
			_didCheckCompressFolder = true;
			return bDoCompressed;
		}

		private bool GetRemoteFileSize()
		{
			// Get remote file size
			if (_cwd != _fileObject.RemoteFolder)
			{
				_cwd = _fileObject.RemoteFolder;
				_step = N(251);
				try
				{
					_fileInfo = _ftp.GetFileInfos(N(252) + _cwd);
				}
				catch (Exception ex)
				{
					Vars.Log.AppendError(_threadNr + N(253) + _step + N(254) + _cwd + " )", ex.Message + Helper.GetStackTrace(ex));
					_fileInfo = null;
					// A failed listing turns off compressed downloads on this worker and makes the
					// caller retry this file uncompressed.
					_doCompressed = false;
					return false;
				}
			}

			// get file size of file to download
			if (_fileObject.Size > 0 && _fileInfo != null)
			{
				foreach (FTPFile info in _fileInfo)
				{
					if (info.Path.Equals(_fileObject.RemoteCompressedFullFile))
					{
						_fileSizeCurrent = info.Size;

						// Update global list
						Vars.listAsyncFilesize[_threadNr] = _fileSizeCurrent;
						break;
					}
				}
			}

			// Be save for errenous connections
			if (_fileSizeCurrent < 1)
			{
				_fileSizeCurrent = _fileObject.Size;
			}
			return true;
		}

		private TYPE_ERROR HandleError(Exception ex)
		{
			string lblError = N(255);
			string lblStack = "";
			TYPE_ERROR err = TYPE_ERROR.Fatal;

			_isDownloading = false;
			// Counted before the abort check, so even cancelled attempts increase the retry count.
			_fileObject.DownloadCounter++;

			// General, so that a thread can break at any step,
			//  like when downloading etc.
			if (Helper.CheckAbort(_className + N(225)))
			{
				return TYPE_ERROR.Cancel;
			}
			else if (ex is FTPTransferCancelledException)
			{
				FTPTransferCancelledException tex = (FTPTransferCancelledException)ex;
				lblError = N(257);
				_lastError = N(258) + tex.Message + N(259) + _step + " )";
				lblStack = Helper.GetStackTrace(tex);
				err = TYPE_ERROR.Cancel;
			}
			else if (ex is FTPException)
			{
				FTPException fe = (FTPException)ex;
				lblError = N(260);
				_lastError = N(261) + fe.ReplyCode + N(262) + fe.Message + N(259) + _step + " )";
				lblStack = Helper.GetStackTrace(fe);

				bool GotTempError = false;
				// Reply codes 421 to 449 are treated as temporary, for example 421 or 425; 450
				// itself and the 5xx range are not.
				if (fe.ReplyCode > 420 && fe.ReplyCode < 450)
				{
					GotTempError = true;
				}
				bool FileNotFound = false;
				if (fe.ReplyCode == 550)
				{
					FileNotFound = true;
				}
				// Codes below 100 cannot be FTP replies and mark a lost connection, as does the
				// matching message text.
				if (fe.ReplyCode < 100 || fe.Message.ToLowerInvariant().Contains(N(263)))
				{
					// connection failed
					ftp_close();

					// Passive mode falls back to active once; if that reconnect fails, the setting
					// is restored to passive and the error is fatal.
					if (Vars.UseFTP_Passive)
					{
						WriteLog(N(264), false);
						Vars.Log.Append(N(264));
						Vars.UseConnectionType = Vars.ConnectionType.FtpActive;
						frmSyncMain.mnuConnectionType_UpdateGui();

						// Retry re-enqueues the file, and the loop's next iteration reconnects, so
						// the mode change takes effect for the re-attempt.
						if (ftp_connect(false))
						{
							err = TYPE_ERROR.Retry;
						}
						else
						{
							Vars.UseConnectionType = Vars.ConnectionType.FtpPassive;
							frmSyncMain.mnuConnectionType_UpdateGui();
							WriteLog(N(265), true);
							Vars.Log.Append(N(265));
							err = TYPE_ERROR.Fatal;
						}
					}
					else
					{
						err = TYPE_ERROR.Fatal;
					}
				}
				else if (FileNotFound)
				{
					// if we requested the compressed version of the file, probably the server does not
					//  support this (which theoretially is not allowed!), therefore retry with normal
					//  version of file
					if (_doCompressed)
					{
						_doCompressed = false;
						err = TYPE_ERROR.Uncompressed;
					}
					else
					{
						// continue at next file
						Vars.Log.Append(_threadNr + N(266) + Vars.Lang.GetString(978, _fileObject.RemoteFullFile));
						WriteLog(Vars.Lang.GetString(978, _fileObject.RemoteFullFile), true);
						// In this case explicitly set the flag since afterwards could follow
						// some less important non-fatal errors
						FinishedWithErrors = true;
						err = TYPE_ERROR.Next;
					}
				}
				else if (GotTempError)
				{
					// try again
					if (_step == N(249) || _step == N(267))
					{
						// In case download failes since client or server is busy
						//  retry.
						if (!Helper.CheckAbort(_className + N(225)))
						{
							// connection failed
							ftp_close();
							// With FTP_MaxNumReconnect of 3, the first two failures are retried
							// and the third ends the run as Fatal.
							if (_fileObject.DownloadCounter < Vars.FTP_MaxNumReconnect)
							{
								err = TYPE_ERROR.Retry;
							}
							else
							{
								// continue at next file
								FinishedWithErrors = true;
								err = TYPE_ERROR.Fatal;
							}
						}
					}
				}
				else
				{
					err = TYPE_ERROR.Fatal;
				}

			}
			else
			{
				//The abort of the connection leads to exceptions like
				// The WaitHandle cannot be signed because it is closed
				Exception ex2 = ex;
				lblError = N(255);
				_lastError = ex2.Message + N(259) + _step + " )";
				lblStack = Helper.GetStackTrace(ex2);

				if (ex2.Message.StartsWith(N(269)) || ex2.Message.StartsWith(N(270)))
				{
					Vars.Log.Append(_threadNr + N(271) + _fileObject.LocalFullFile);
					WriteLog(Vars.Lang.GetString(967, _fileObject.LocalFolder, _fileObject.FileName) + Vars.Lang.GetStringIf(157, true, N(233), "", Vars.Lang.GetString(964)), true);
					if (_fileObject.DownloadCounter < Vars.FTP_MaxNumReconnect)
					{
						// don't care about other errors
						err = TYPE_ERROR.Retry;
					}
					else
					{
						// continue at next file
						FinishedWithErrors = true;
						err = TYPE_ERROR.Next;
					}
				}
			}

			if (!Helper.CheckAbort(_className + N(225)))
			{
				Vars.Log.Append(_threadNr + N(266) + lblError + N(273) + _lastError + lblStack);
			}

			return err;
		}

		#endregion

		public IAsyncResult BeginDownload(int iThreadNr, AsyncCallback callback)
		{
			DownloadCallback dc = new DownloadCallback(Download);
			// Runs Download on a thread-pool thread via the delegate's BeginInvoke; the callback,
			// such as AsyncClose, runs when Download returns.
			return dc.BeginInvoke(iThreadNr, callback, null);
		}

		private delegate void DownloadCallback(int iThreadNr);

		private void BytesTransferred_EventHandler(Object sender, BytesTransferredEventArgs e)
		{
			if (_isDownloading)
			{
				// ResumeOffset is added so a resumed transfer reports the total file position, not
				// just bytes from this session.
				Vars.listAsyncFilesizeTransferred[_threadNr] = e.ResumeOffset + e.ByteCount;
			}

			// in case of program abort
			if (Helper.CheckAbort(_className + N(225)))
			{
				Vars.Log.AppendError(_threadNr + N(274), N(113));

				if (_isRunning)
				{
					_isStopping = true;
					// Cancelling from inside the transfer event makes DownloadFile throw, and
					// HandleError then returns Cancel because the abort flag is set.
					_ftp.CancelTransfer();
					_ftp.Close(true);
					_isRunning = false;
				}
				return;
			}
		}

		private void Downloaded_EventHandler(Object sender, FTPFileTransferEventArgs e)
		{
			if (e.Succeeded)
			{
				_isDownloadComplete = true;
			}
			if (e.Cancel)
			{
				Vars.IsUserStopped = true;
			}
		}

	}
}

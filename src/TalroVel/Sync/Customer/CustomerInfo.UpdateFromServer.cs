/*
 * Refreshes a customer's settings and series list from the server's sync configuration, and
 * returns OK, ERROR_CONTINUE or ERROR_STOP so the caller can decide whether to go on. Unless
 * forced, a still-valid earlier update is reused. Otherwise the config is fetched with retries and
 * its HTTP status is checked, then local config values are merged in. The JSON is then parsed into
 * customer fields, global settings, dedicated servers and per-series records. Changed CustomerId
 * and LeagueName values are written back to the customer ini. Any parse failure disables the
 * customer and reports the step it was on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Security.Cryptography;
using System.IO.Compression;
using Codeplex.Data;

using TalroVel.Sync.Utils;
using TalroVel.Sync.Game;
using TalroVel.Sync.Series;
using TalroVel.Sync.Net;

namespace TalroVel.Sync.Customer
{
	partial class CustomerInfo
	{
		internal CustomerInfo.UpdateStatus UpdateFromServer(bool ForceUpdate)
		{
			Vars.Log.Append("Update CustomerInfo from server...");

			// skip update if it's not enforced and seconds from last update is less than value
			if (!ForceUpdate && IsValid)
			{
				// The earlier Error is kept, so a skipped update still reports ERROR_CONTINUE if
				// the last real update failed.
				Vars.Log.Append("Update of CustomerInfo skipped (less than " + _SecondsBetweenUpdate + " seconds from last update)");
				return Error.Length == 0 ? CustomerInfo.UpdateStatus.OK : CustomerInfo.UpdateStatus.ERROR_CONTINUE;
			}

			Error = "";
			// The timestamp is taken before fetching, so it marks the attempt whether or not it
			// succeeds.
			_LastDataUpdate = DateTime.Now;


			Vars.Log.Append("Fetching sync config...");

			// This string is reused as a step label that the catch block puts into the error
			// message.
			string d = Ini.FullPath;
			string SyncXML = "";

			// try to fetch Sync-Config 3 times
			int rep = 3;
			// Makes at most three attempts and sleeps 500 ms after each empty reply, including the
			// last one, so total failure waits about 1.5 s.
			do
			{
				rep--;
				SyncXML = FetchSyncCfg();

				if (SyncXML.Length == 0) Thread.Sleep(500);
			} while (SyncXML.Length == 0 && rep != 0);

			// give up!
			if (SyncXML.Length == 0)
			{
				// The customer is disabled only when no reply at all came back, and the caller is
				// told to stop.
				Enabled = false;
				Vars.Log.Append("CustomerInfo->UpdateFromServer: It wasn't possible to update from server!");
				return CustomerInfo.UpdateStatus.ERROR_STOP;
			}

			// check if error occured
			HttpAccess.HttpResponseCode err = HttpAccess.GetResponseErrorCode(SyncXML);
			string err_string = HttpAccess.GetResponseErrorMessage(err, SyncXML);

			// enable customer for updating only on a valid response
			Enabled =
				err == HttpAccess.HttpResponseCode.OK ||
				err == HttpAccess.HttpResponseCode.NoContent ||
				err == HttpAccess.HttpResponseCode.Locked;
			// Starts false so that an error return or an exception leaves unused-file removal off;
			// it is only set from the series loop on success.
			_RemoveUnusedFiles = false;

			// delete old series
			Series.Clear();

			// check if error occured
			if (err_string.Length > 0)
			{
				// The message is prefixed with the league name, or with the ini name if no league
				// name is known yet.
				Error = (LeagueName == "" ? IniName : LeagueName) + ": " + err_string;
				Helper.WriteLog(Error, false, true);

				if (err == HttpAccess.HttpResponseCode.MalformedURL)
				{
					Vars.Log.Append("CustomerInfo->UpdateFromServer: Malformed URL manually defined!");
					return CustomerInfo.UpdateStatus.ERROR_STOP;
				}
				else
				{
					Vars.Log.Append("CustomerInfo->UpdateFromServer: Unexpected error-code from server: " + err);
					return CustomerInfo.UpdateStatus.ERROR_CONTINUE;
				}
			}

			// Pumps the UI message queue so the window stays responsive between the blocking
			// network and file steps.
			Application.DoEvents();

			// read and overwrite missing data from local config for personal server
			ReadLocalConfig();

			Application.DoEvents();



			// Field defaults below use current values such as FTP_Host, WebSync_URL and FTP_User,
			// so values from the local config survive when the server omits those keys.
			Vars.Log.Append("Reading values from sync config...");

			try
			{
				// Each label is assigned just before the step it names, so the catch message shows
				// the section that threw.
				d = "RequiredSyncVersion";
				dynamic P = DynamicJson.Parse(SyncXML, System.Text.Encoding.UTF8);
				d = "SifFile";
				RequiredSyncVersion = new Version(Helper.GetValueFromDynamicJson(P.Config, "RequiredSyncVersion", "1.0.0.0"));
				Vars.Log.Append("    > RequiredSyncVersion:    " + RequiredSyncVersion.ToString());

				// check version
				Vars.Log.Append("Check required version of application");
				// The comparison uses the public form of both versions, so only differences that
				// survive that conversion trigger the update demand.
				Version RequiredPublicVersion = Helper.ToPublicVersion(RequiredSyncVersion);
				Version CurrentPublicVersion = Helper.ToPublicVersion(new Version(Application.ProductVersion));
				if (RequiredPublicVersion.CompareTo(CurrentPublicVersion) > 0)
				{
					Error = Vars.Lang.GetString("apprequirestobeupdated", Vars.AppTitle, CurrentPublicVersion.ToString(), RequiredPublicVersion.ToString());

					d = "AppVersion";

					// hide splashscreen
					FormHelper.Info_Close();

					// The splash screen is closed first so the blocking message box is not hidden
					// behind it.
					Vars.Log.Append(string.Format("CustomerInfo->UpdateFromServer:  Required app-version ({0})) is higher as current app-version ({1}).", RequiredSyncVersion, new Version(Application.ProductVersion)));
					MsgBox.Error(Vars.Lang.GetString("appupdaterequired", Vars.AppTitle, Vars.AppCompany, Vars.AppCompanyLink, CurrentPublicVersion.ToString(), RequiredPublicVersion.ToString()));
					Helper.WriteLog(Vars.Lang.GetString("apprequirestobeupdated", Vars.AppTitle, CurrentPublicVersion.ToString(), RequiredPublicVersion.ToString()), false, true);
					Vars.Log.Append("CustomerInfo->UpdateFromServer: Application update required.");
					return CustomerInfo.UpdateStatus.ERROR_STOP;
				}



				// read new customer id from server
				int NewCustomerId = (int)Helper.GetValueFromDynamicJson(P.Config, "CustomerId", 0);
				// A missing or non-positive id keeps the current one, and the ini is written only
				// when the id really changes.
				if (NewCustomerId > 0 && this.CustomerId != NewCustomerId)
				{
					// refresh CustomerId in customer-ini if required
					this.CustomerId = NewCustomerId;
					Ini.Write(Ini.FullPath, "CustomerId", CustomerId);
					Ini.Save();
				}
				Vars.Log.Append("    > CustomerId:             " + CustomerId.ToString());



				// read new customername from server
				this.Customer = Helper.GetValueFromDynamicJson(P.Config, "Customer", "");
				Vars.Log.Append("    > Customer:               " + this.Customer);


				// The default is the customer name, so the ini is rewritten only when the server
				// sends a league name that differs from it.
				this.LeagueName = Helper.GetValueFromDynamicJson(P.Config, "LeagueName", this.Customer);
				if (!this.LeagueName.Equals(this.Customer))
				{
					// refresh Leaguename in customer-ini if required
					Ini.Write(Ini.FullPath, "LeagueName", LeagueName);
					Ini.Save();
				}
				Vars.Log.Append("    > LeagueName:             " + LeagueName);


				this.CompressionType = Helper.GetValueFromDynamicJson(P.Config, "CompressionType", "").ToLower();
				Vars.Log.Append("    > CompressionType:        " + CompressionType);



				// A missing value gives timestamp 0, and the SecuredFilesList check below compares
				// this date against Vars.DATE_UNIX.
				this.GameIndexDate = Helper.ParseTimestamp((int)Helper.GetValueFromDynamicJson(P.Config, "GameIndexDate", 0));
				Vars.Log.Append("    > GameIndexDate:          " + Helper.FormatDate(GameIndexDate));

				this.Announcements = Helper.GetValueFromDynamicJson(P.Config, "Announcements", false);
				Vars.Log.Append("    > Announcements:          " + (Announcements ? "available" : "not available"));


				d = "FTP_Host";
				this.FTP_Host = Helper.GetValueFromDynamicJson(P.Config, "FTP_Host", FTP_Host);
				Vars.Log.Append("    > FTP_Host:               " + FTP_Host);


				this.Properties = (ServerProperties)Helper.GetValueFromDynamicJson(P.Config, "Properties", ServerProperties.ALL);
				// When server properties are turned off globally, whatever the server sent is
				// replaced by ALL.
				if (!Vars.UseServerProperties) this.Properties = ServerProperties.ALL;
				Vars.Log.Append("    > Properties:             " + Properties.ToString());


				// This is a global setting, so the last customer updated decides its value for all
				// customers.
				Vars.WebSync_IndexServer = Helper.GetValueFromDynamicJson(P.Config, "WebSync_IndexServer", Vars.WebSync_IndexServer);
				Vars.Log.Append("    > WebSync_IndexServer     " + Vars.WebSync_IndexServer);



				// WebSync_URL
				this.WebSync_URL = Helper.GetValueFromDynamicJson(P.Config, "WebSync_URL", WebSync_URL).Trim();
				Vars.Log.Append("    > WebSync_URL:            " + WebSync_URL);

				// The default is the current user name encoded, so a missing key decodes back to
				// the unchanged FTP_User.
				this.FTP_User = Base64.Decode(Helper.GetValueFromDynamicJson(P.Config, "FTP_User", Base64.Encode(FTP_User)).Trim());
				Vars.Log.Append("    > FTP_User:               " + FTP_User);

				this.ConfiguredGames = Helper.GetValueFromDynamicJson(P.Config, "ConfiguredGames", new List<string>());
				Vars.Log.Append("    > ConfiguredGames:        " + Helper.ListToString(ConfiguredGames));




				// Styling (Advanced Content Parsing & Automatic Styling)
				if (P.Styling())
				{
					Styling = new Style();
					Styling.FillWith(P.Styling);

					if (Styling.SkinDownloadRequired) Styling.DownloadSkin(this);

				}






				// The table is cleared first so servers removed on the server side disappear, and
				// for duplicate names the first entry wins.
				DediServers.Clear();
				if (P.DediServers())
				{
					Vars.Log.Append("Reading DediServers from sync config...");
					foreach (dynamic s in P.DediServers)
					{
						DediServerInfo dsi = new DediServerInfo(s);
						if (!DediServers.ContainsKey(dsi.Name))
						{
							DediServers.Add(dsi.Name, dsi);
							Vars.Log.Append("    > DediServer Added: " + dsi.Name);
						}
					}
				}

				// Stays true only if every accepted series asks for unused-file removal; with no
				// accepted series it stays true.
				bool RemoveUnused = true;


				Vars.Log.Append("Reading series from sync config...");



				foreach (dynamic jsonseries in P.Series)
				{


					// read serie id
					int id = (int)Helper.GetValueFromDynamicJson(jsonseries.Info, "ID", 0);
					Vars.Log.Append("    > reading series # {0}: {1}", id, Helper.GetValueFromDynamicJson(jsonseries.Info, "Name", "").Trim());


					// Entries without a positive ID are only logged and skipped.
					if (id > 0)
					{

						SeriesInfo si = new SeriesInfo();
						si.Selected = false;
						si.ID = id;
						Vars.Log.Append("                      > [ID]:			" + si.ID.ToString());

						si.Name = Helper.GetValueFromDynamicJson(jsonseries.Info, "Name", "").Trim();
						Vars.Log.Append("                      > [Name]:			" + si.Name);

						si.Sim = Helper.GetValueFromDynamicJson(jsonseries.Info, "Sim", "").ToLower();
						Vars.Log.Append("                      > [Sim]:			" + si.Sim);

						si.BaseDir = Helper.GetValueFromDynamicJson(jsonseries.Info, "BaseDir", "").Trim();
						Vars.Log.Append("                      > [BaseDir]:		" + si.BaseDir);



						// Only series for this customer's sim, with a BaseDir longer than one
						// character and an ID above 1, are kept. Others are dropped without
						// affecting RemoveUnused.
						if (si.Sim == this.Sim && si.BaseDir.Length > 1 && si.ID > 1)
						{
							si.RemoveUnusedFiles = Helper.GetValueFromDynamicJson(jsonseries.Info, "RemoveUnusedFiles", false);
							Vars.Log.Append("                         > RemoveUnusedFiles:	" + si.RemoveUnusedFiles.ToString());
							if (!si.RemoveUnusedFiles) RemoveUnused = false;



							si.Password =
								Helper.GetValueFromDynamicJson(jsonseries.Info, "Password", "");

							if (si.Password.Length > 0)
							{
								Vars.Log.Append(" >[D]");

								si.Password = Base64.Decode(si.Password);
								// Cuts the salt from both ends: with a salt length of 4 and a
								// 12-character decoded string, Substring(4, 4) keeps the middle
								// four characters.
								si.Password = si.Password.Substring(Vars._SyncSalt.Length, si.Password.Length - 2 * Vars._SyncSalt.Length);
							}

							// Each refresh resets confirmation, so a password must be confirmed
							// again after every server update.
							si.PasswordConfirmed = false;


							si.Undeleteable =
								Helper.GetValueFromDynamicJson(jsonseries.Info, "Undeleteable", new List<string>());
							ListCorrectPath(ref si.Undeleteable, true, true);
							Vars.Log.Append("                         > Undeleteable:		" + Helper.ListToString(si.Undeleteable));



							si.RemoveUnusedSubDirs =
								Helper.GetValueFromDynamicJson(jsonseries.Info, "RemoveUnusedSubDirs", new List<string>());
							ListCorrectPath(ref si.RemoveUnusedSubDirs, true, false);
							Vars.Log.Append("                         > RemoveUnusedSubDirs:	" + Helper.ListToString(si.RemoveUnusedSubDirs));



							si.ForceCleanUpSubDirs =
								Helper.GetValueFromDynamicJson(jsonseries.Info, "ForceCleanUpSubDirs", new List<string>());
							ListCorrectPath(ref si.ForceCleanUpSubDirs, false, true);
							Vars.Log.Append("                         > ForceCleanUpSubDirs:	" + Helper.ListToString(si.ForceCleanUpSubDirs));


							si.LastIndexed = Helper.ParseTimestamp((int)Helper.GetValueFromDynamicJson(jsonseries.Info, "LastIndexed", 0));
							Vars.Log.Append("                         > LastIndexed:			" + Helper.FormatDate(si.LastIndexed));
							// The customer keeps the newest index date of all accepted series,
							// ignoring dates at or before Vars.DATE_UNIX.
							if (si.LastIndexed > Vars.DATE_UNIX && si.LastIndexed > this.LastIndexed) this.LastIndexed = si.LastIndexed;


							// This flag can only be switched on here, so one series asking for it
							// turns it on for the whole customer, but only if GameIndexDate is
							// set.
							if (Helper.GetValueFromDynamicJson(jsonseries.Info, "SecuredFilesList", false) && GameIndexDate != Vars.DATE_UNIX)
								SecuredFilesList = true;
							Vars.Log.Append("                         > SecuredFilesList:		" + SecuredFilesList.ToString());



							si.Revision = (int)Helper.GetValueFromDynamicJson(jsonseries.Info, "Revision", 0);
							Vars.Log.Append("                         > Revision:			" + si.Revision.ToString());



							si.ChangeLogMode = (SeriesInfo.ShowMode)Helper.GetValueFromDynamicJson(jsonseries.Info, "ChangeLogMode", SeriesInfo.ShowMode.None);
							Vars.Log.Append("                         > ChangeLogMode:	" + si.ChangeLogMode.ToString());

							si.ReadmeMode = (SeriesInfo.ShowMode)Helper.GetValueFromDynamicJson(jsonseries.Info, "ReadmeMode", SeriesInfo.ShowMode.None);
							Vars.Log.Append("                         > ReadmeMode:		" + si.ReadmeMode.ToString());

							si.ReadmeIndex = Helper.ParseTimestamp((int)Helper.GetValueFromDynamicJson(jsonseries.Info, "ReadmeIndex", 0));
							Vars.Log.Append("                         > [ReadmeIndex]:		" + Helper.FormatDateTime(si.ReadmeIndex));




							si.LocalConfigFiles =
								Helper.GetValueFromDynamicJson(jsonseries.Info, "LocalConfigFiles", new List<string>());
							ListCorrectPath(ref si.LocalConfigFiles, true, false);
							Vars.Log.Append("                         > LocalConfigFiles:		" + Helper.ListToString(si.LocalConfigFiles));



							si.SteamIDs =
								Helper.GetValueFromDynamicJson(jsonseries.Info, "SteamIDs", new List<string>());
							Vars.Log.Append("                         > SteamIDs:			" + Helper.ListToString(si.SteamIDs));



							si.ReadOnlyMode = (NetHelper.ReadOnlyModes)Helper.GetValueFromDynamicJson(jsonseries.Info, "ReadOnlyMode", NetHelper.ReadOnlyModes.Ask);

							Vars.Log.Append("                         > ReadOnlyMode:		" + si.ReadOnlyMode.ToString());





							si.ForceCleanUpFiles =
									Helper.GetValueFromDynamicJson(jsonseries.Info, "ForceCleanUpFiles", new List<string>());

							ListCorrectPath(ref si.ForceCleanUpFiles, true, false);
							Vars.Log.Append("  Cleanup-list of Series (raw):    " + Helper.ListToString(si.ForceCleanUpFiles));


							// read mods and configs (declared as cleanup) from game and store into list
							string[] forcecleanup = si.ForceCleanUpFiles.ToArray();
							si.ForceCleanUpFiles.Clear();
							foreach (string fcf in forcecleanup)
							{
								if (Vars.gInfo.InGameFolder(fcf))
									if (!si.ForceCleanUpFiles.Contains(fcf))
										si.ForceCleanUpFiles.Add(fcf);
							}

							// save enabled serie of customer to list to read mod & config-files
							if (Vars.CReg.ContainsKey(CustomerId))
							{
								// Series are registered only when the customer already exists in
								// Vars.CReg; otherwise this step is skipped.
								Vars.CReg[CustomerId].AddSeries(si.ID, si.Name);
							}



							this.Series.Add(id, si);


						}

					}
				}

				// Applied only after all series were read, so a failure partway through leaves the
				// false set earlier.
				this._RemoveUnusedFiles = RemoveUnused;

				Vars.Log.Append("Series read...");

			}
			catch (Exception e)
			{
				// inform about error and set this customer to inactive
				Error = e.Message;
				// Series already added before the exception stay in the table, but the customer is
				// disabled and the caller is told to continue.
				Enabled = false;

				Vars.Log.AppendError("CustomerInfo->UpdateFromServer", e.Message);

				Helper.WriteLog(Vars.Lang.GetString("errorreadingsyncdata", d), true, true);
				MsgBox.Error(Vars.Lang.GetString("errorreadingsyncdata", d), e.Message);

				return CustomerInfo.UpdateStatus.ERROR_CONTINUE;
			}
			Vars.Log.Append("Sync config read...");

			return CustomerInfo.UpdateStatus.OK;

		}
	}
}

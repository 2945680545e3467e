/*
 * Identifies the local Steam user and checks that this user is signed in. The constructor locates
 * Steam's config folder from the registry. LoadFromLoginUsers then picks one account from
 * loginusers.vdf and caches its id, names and timestamp. CheckPlayerSummary compares those cached
 * values with the Steam web player summary. CheckWithConfig confirms the cached account name and
 * id against config.vdf. Both checks read the cached fields and do not load them, so
 * LoadFromLoginUsers, or the lazy SteamId getter, must succeed first. Failures set LastError and
 * are written to Vars.Log.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Collections;
using System.Text.RegularExpressions;
using System.IO;
using System.Linq;
using Gameloop.Vdf;
using Gameloop.Vdf.Linq;
using Codeplex.Data;
using Microsoft.Win32;
using TalroVel.Sync.Utils;
using TalroVel.Sync.Net;

namespace TalroVel.Sync.Steam
{
	internal class SteamInfo
	{
		/// <summary>
		/// Outcome codes returned by the load and check methods; LastError carries the matching
		/// message for any value other than OK.
		/// </summary>
		public enum Result
		{
			OK = 0,
			Error = 1,
			LoginRequired = 2,
			NotFound = 3,
			NotVerified = 4
		}

		/// <summary>
		/// Cached id of the selected account; 0 means nothing is loaded, which the SteamId getter
		/// uses to trigger a lazy load.
		/// </summary>
		private ulong _SteamId;
		private readonly string _Key = "ENCRYPTED_API_KEY_PLACEHOLDER";
		private readonly string _PlayerSummaryUrl = "https://player-summary.example/?key={0}&steamids={1}";

		internal SteamInfo()
		{
			Vars.Log.Append("Sync.Steam.SteamInfo.Constructor - Start");
            
			LastError = string.Empty;
			
			// If the registry key is missing, GetValue returns null and Directory.Exists(null) is
			// false, so SteamPath becomes empty rather than null before the Replace below.
			SteamPath = (string)Registry.GetValue("HKEY_CURRENT_USER\\Software\\Valve\\Steam", "SteamPath", null);
			if (!Directory.Exists(SteamPath))
				SteamPath = string.Empty;

			// Steam stores the path with forward slashes; they are normalised before "config" is
			// appended, giving the folder that holds loginusers.vdf and config.vdf.
			SteamPath = Path.Combine(SteamPath.Replace("/", @"\"), "config");

			if (!Directory.Exists(SteamPath))
				SteamPath = string.Empty;

			Clear();
            
			Vars.Log.Append("Sync.Steam.SteamInfo.Constructor - End");
		}

		public string LastError { get; private set; }

		public string PersonaName { get; private set; }

		public string AccountName { get; private set; }

		public DateTime LastLogin { get; private set; }

		public DateTime LastLogoff { get; private set; }

		public bool MostRecent { get; private set; }

		public string SteamPath { get; }

		internal ulong SteamId
		{
			get
			{
				// Lazily loads with no account or persona filter the first time it is read; a
				// failed load yields 0 and is retried on the next read.
				if (_SteamId == 0 && LoadFromLoginUsers() != Result.OK)
					return 0;
				return _SteamId;
			}
		}

		/// <summary>
		/// Returns the folder recorded under HKLM for the given app id, or an empty string when the
		/// value is absent or names a folder that does not exist on disk.
		/// </summary>
		internal static string GetGameInstallationPath(uint appId)
		{
			Vars.Log.Append("Start: Sync.Steam.SteamInfo." + MethodBase.GetCurrentMethod().Name);
            
			var installPath = (string)Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Valve\\Steam\\Apps\\" + appId, "InstallPath", string.Empty);
            
			if (!Directory.Exists(installPath))
				installPath = string.Empty;
			Vars.Log.Append("Sync.Steam.SteamInfo." + MethodBase.GetCurrentMethod().Name);
			return installPath;
		}

		/// <summary>
		/// Resets the cached identity. LoadFromLoginUsers calls it before parsing, so a failed load
		/// leaves empty names, id 0 and DATE_ZERO.
		/// </summary>
		internal void Clear()
		{
			_SteamId = 0;
			AccountName = string.Empty;
			PersonaName = string.Empty;
			LastLogin = Vars.DATE_ZERO;
			MostRecent = false;
		}

		/// <summary>
		/// Get the details on the most recent SteamUser.
		/// </summary>
		/// <param name="checkAccount">account name to check</param>
		/// <param name="checkPersona">persona name to check</param>
		internal Result LoadFromLoginUsers(string checkAccount = null, string checkPersona = null)
		{
			Vars.Log.Append("Start: Sync.Steam.SteamInfo." + MethodBase.GetCurrentMethod().Name);

			if (string.IsNullOrEmpty(SteamPath) || !File.Exists(Path.Combine(SteamPath, "loginusers.vdf")))
			{
				LastError = Vars.Lang.GetString("ERROR_STEAM_NO_INSTALL");
				Vars.Log.AppendError("Sync.Steam.SteamInfo." + MethodBase.GetCurrentMethod().Name, "loginusers.vdf not found.");
				return Result.Error;
			}

			// The line marker records the last step reached and is appended to LastError and the
			// log when an exception is caught, so a failure can be traced to one step.
			var line = 1000;
			ulong steamId = 0;
			// allowAutoSelect holds the MostRecent flag of the current candidate, and myRanking
			// holds the flag of the user being examined.
			var allowAutoSelect = 0;
			var myRanking = 0;
			var accountName = string.Empty;
			var customName = string.Empty;
			var requestedAccount = false;
			var requestedPersona = false;
			var LastLogin0 = new DateTime();
			var LastLogoff0 = new DateTime();
			var value = string.Empty;
			Clear();
			try
			{
				string sVdfContent = File.ReadAllText(Path.Combine(SteamPath, "loginusers.vdf"));
				line = 1100;

				dynamic vdfContent = VdfConvert.Deserialize(sVdfContent);

				line = 1200;
				// Each top-level child is one user, keyed by its numeric id. Any key that does not
				// parse to a non-zero id aborts the whole load with LoginRequired.
				foreach (dynamic user in (IEnumerable)vdfContent.Value)
				{
					line = 1210;
					ulong userSteamId = (ulong)Helper.ParseUlong(user.Key, 0);
                    
					if (userSteamId == 0)
					{
						LastError = Vars.Lang.GetString("ERROR_STEAM_UNAVAILABLE") + ".. " + Vars.Lang.GetString("ERROR_STEAM_NOT_LOGGED_IN");
						Vars.Log.AppendError("Sync.Steam.SteamInfo." + MethodBase.GetCurrentMethod().Name, "Steam user not logged in.");
						return Result.LoginRequired;
					}

					line = 1220;
					value = GetNodeValue(user.Value, "AccountName");
                    
					// The request flags are set before the candidate logic, so a matching user is
					// always taken and then ends the loop at the break below.
					if (!string.IsNullOrWhiteSpace(checkAccount) && checkAccount == value)
						requestedAccount = true;

					line = 1230;
					value = GetNodeValue(user.Value, "PersonaName");
                    
					if (!string.IsNullOrWhiteSpace(checkPersona) && checkPersona == value)
						requestedPersona = true;

					// The first user seeds the candidate. Its MostRecent value becomes the ranking
					// to beat, and its Timestamp becomes LastLogin0, or DATE_UNIX when the value
					// is missing.
					if (steamId == 0)
					{
						line = 1240;
						steamId = userSteamId;
						allowAutoSelect = 0;
						value = GetNodeValue(user.Value, "MostRecent");
						if (!string.IsNullOrWhiteSpace(value))
							allowAutoSelect = Helper.ParseInt(value, 0);

						line = 1250;
						value = GetNodeValue(user.Value, "AccountName");
						// The requested name is only a fallback; a non-blank value read from the
						// file always wins.
						accountName = requestedAccount ? checkAccount : string.Empty;
						if (!string.IsNullOrWhiteSpace(value))
							accountName = value;

						line = 1260;
						value = GetNodeValue(user.Value, "PersonaName");
						customName = requestedPersona ? checkPersona : string.Empty;
						if (!string.IsNullOrWhiteSpace(value))
							customName = value;

						line = 1270;
						value = GetNodeValue(user.Value, "Timestamp");
						LastLogin0 = Vars.DATE_UNIX;
						if (!string.IsNullOrWhiteSpace(value))
							LastLogin0 = Helper.ParseTimestamp(value, Vars.DATE_UNIX);

						line = 1280;
						Vars.Log.Append("Sync.Steam.SteamInfo.LoadFromLoginUsers: Line: " + line + " | SteamID: " + steamId + " | Account: " + accountName + " | Custom Name: " + customName + " | Login Order: " + allowAutoSelect + " | Login Date: " + Helper.FormatDateTime(LastLogin0));
					}
					else
					{
						line = 1320;
						value = GetNodeValue(user.Value, "MostRecent");
						myRanking = 0;
						if (!string.IsNullOrWhiteSpace(value))
							myRanking = Helper.ParseInt(value, 0);

						line = 1330;
						value = GetNodeValue(user.Value, "Timestamp");
						LastLogoff0 = Vars.DATE_UNIX;
						if (!string.IsNullOrWhiteSpace(value))
							LastLogoff0 = Helper.ParseTimestamp(value, Vars.DATE_UNIX);

						line = 1340;
						// && binds tighter than ||. A later user replaces the candidate if it is
						// the first flagged MostRecent=1 while the candidate is 0, if both have
						// the same flag and it has a newer timestamp, or if it matches a request.
						// Example: A(flag 0, ts 100) is seeded; B(flag 1, ts 50) wins on the flag;
						// C(flag 1, ts 80) wins because 50 < 80.
						if (allowAutoSelect == 0 && myRanking == 1 || allowAutoSelect == myRanking && LastLogin0 < LastLogoff0 || requestedAccount || requestedPersona)
						{
							steamId = userSteamId;
							allowAutoSelect = myRanking;

							line = 1350;
							value = GetNodeValue(user.Value, "AccountName");
							accountName = requestedAccount ? checkAccount : string.Empty;
							if (!string.IsNullOrWhiteSpace(value))
								accountName = value;

							line = 1360;
							value = GetNodeValue(user.Value, "PersonaName");
							customName = requestedPersona ? checkPersona : string.Empty;
							if (!string.IsNullOrWhiteSpace(value))
								customName = value;

							line = 1370;
							// LastLogoff0 here holds the new candidate's Timestamp, so this
							// carries that login time forward for the next comparison.
							LastLogin0 = LastLogoff0;

							line = 1380;
							Vars.Log.Append("Sync.Steam.SteamInfo.LoadFromLoginUsers: Line: " + line + " | SteamID: " + steamId + " | Account: " + accountName + " | Custom Name: " + customName + " | Login Order: " + allowAutoSelect + " | Login Date: " + Helper.FormatDateTime(LastLogin0));
						}
					}

					line = 1400;
					if (requestedAccount || requestedPersona)
						break;
				}
			}
			catch (Exception ex)
			{
				LastError = Vars.Lang.GetString("ERROR_STEAM_READ") + ".. " + ex.Message + ".. LN: " + line + ".";
				Vars.Log.AppendError("Sync.Steam.SteamInfo." + MethodBase.GetCurrentMethod().Name, "Error: " + ex.Message + ".. LN: " + line + ".");
				return Result.Error;
			}
			
			// A requested account or persona that never matched makes the load fail with NotFound,
			// leaving the cleared fields in place instead of any candidate.
			if (!string.IsNullOrWhiteSpace(checkAccount) && !requestedAccount || !string.IsNullOrWhiteSpace(checkPersona) && !requestedPersona)
			{
				LastError = Vars.Lang.GetString("ERROR_STEAM_UNAVAILABLE") + ".. " + Vars.Lang.GetString("ERROR_STEAM_NOT_LOGGED_IN");
				Vars.Log.AppendError("Sync.Steam.SteamInfo." + MethodBase.GetCurrentMethod().Name, "Steam not found.");
				return Result.NotFound;
			}

			_SteamId = steamId;
			AccountName = accountName;
			PersonaName = customName;
			LastLogin = LastLogin0;
			// MostRecent is true only when the chosen user's flag parsed to exactly 1.
			MostRecent = allowAutoSelect == 1;

			Vars.Log.Append("Sync.Steam.SteamInfo.LoadFromLoginUsers - Result: " + _SteamId + " | Account: " + AccountName + " | Custom Name: " + PersonaName + " | Login Order: " + (MostRecent ? 1 : 0) + " | Last Login: " + Helper.FormatDateTime(LastLogin));
			Vars.Log.Append("Sync.Steam.SteamInfo." + MethodBase.GetCurrentMethod().Name);
            
			return Result.OK;
		}

		/// <summary>
		/// fetching the player summary from the Steam server.
		/// </summary>
		internal Result CheckPlayerSummary()
		{
			Vars.Log.Append("Start: Sync.Steam.SteamInfo." + MethodBase.GetCurrentMethod().Name);
            
			int line = 2000;
			// The API key is decrypted with the joined characters of Vars.FTP_Pass_default. The
			// request uses the cached _SteamId, so it queries id 0 unless a load has already run.
			string responseContent = HttpAccess.GetUrlResponse(string.Format(_PlayerSummaryUrl, Encryption.DecryptString(_Key, string.Join(string.Empty, Vars.FTP_Pass_default)), _SteamId), null, false); // HttpAccess.GetUrlResponse returns string.empty if something went wrong
            
			line = 2100;
            
			// Per the inline note, an empty string signals a failed request; it is reported as
			// server unavailable and no parsing is tried.
			if (responseContent.Length == 0)
			{
				LastError = Vars.Lang.GetString("ERROR_STEAM_SERVER_UNAVAILABLE");
				Vars.Log.AppendError("Sync.Steam.SteamInfo." + MethodBase.GetCurrentMethod().Name, "No response.. LN: " + line + ".");
				return Result.Error;	
			}

			try
			{
				line = 2200;
				dynamic playerSummary = DynamicJson.Parse(responseContent);

				// With DynamicJson, calling a member as a method tests whether it exists. A
				// missing response, a missing players array or an empty array all mean the id is
				// unknown.
				if (!playerSummary.response() || !playerSummary.response.players() || !playerSummary.response.players.IsDefined(0))
				{
					LastError = Vars.Lang.GetString("ERROR_STEAM_PLAYER_NOT_FOUND");
					Vars.Log.AppendError("Sync.Steam.SteamInfo." + MethodBase.GetCurrentMethod().Name, "Player not found.. LN: " + line + ".");
					return Result.NotFound;
				}

				line = 2300;
				dynamic player = playerSummary["response"]["players"][0];

				// Player's custom name (name displayed in-game).
				if (player.personaname())
				{
					line = 2310;
					string customName = player.personaname.ToString();
					// The names count as equal if they match exactly or after lower-casing. Any
					// other difference means another user is signed in to Steam, so the result is
					// LoginRequired.
					if (PersonaName != customName && PersonaName.ToLowerInvariant() != customName.ToLowerInvariant())
					{
						LastError = Vars.Lang.GetString("ERROR_STEAM_PERSONA_MISMATCH") + ".. " + Vars.Lang.GetString("ERROR_STEAM_NOT_LOGGED_IN");
						Vars.Log.AppendError("Sync.Steam.SteamInfo." + MethodBase.GetCurrentMethod().Name, "Persona name mismatch.. LN: " + line + ".");
						return Result.LoginRequired;
					}
				}
				else
				{
					LastError = Vars.Lang.GetString("ERROR_STEAM_PERSONA_MISSING");
					Vars.Log.AppendError("Sync.Steam.SteamInfo." + MethodBase.GetCurrentMethod().Name, "Persona name missing.. LN: " + line + ".");
					return Result.Error;
				}

				// Player's last logoff (timestamp).
				line = 2400;
				if (player.lastlogoff())
				{
					line = 2410;
					LastLogoff = Helper.ParseTimestamp(player.lastlogoff.ToString(), Vars.DATE_UNIX);

					// Compare timestamps.
					if (LastLogin < LastLogoff)
					{
						LastError = Vars.Lang.GetString("ERROR_STEAM_LOGGED_OFF") + ".. " + Vars.Lang.GetString("ERROR_STEAM_NOT_LOGGED_IN");
						Vars.Log.AppendError("Sync.Steam.SteamInfo." + MethodBase.GetCurrentMethod().Name, "Logged off.. LN: " + line + ".");
						return Result.LoginRequired;
					}
				}
				else
				{
					// Without a lastlogoff value the check still passes. LastLogoff is set to
					// LastLogin so it is never left stale from an earlier call.
					LastLogoff = LastLogin;
					Vars.Log.AppendError("Sync.Steam.SteamInfo." + MethodBase.GetCurrentMethod().Name, "No last logoff for SteamId: " + _SteamId + ".. LN: " + line + ".");
				}
				
				Vars.Log.Append("Sync.Steam.SteamInfo." + MethodBase.GetCurrentMethod().Name);
				return Result.OK;
			}
			catch (Exception ex)
			{
				LastError = Vars.Lang.GetString("ERROR_STEAM_SERVER_UNAVAILABLE") + ": " + ex.Message + ".. LN: " + line + ".";
				Vars.Log.AppendError("Sync.Steam.SteamInfo." + MethodBase.GetCurrentMethod().Name, "Error: " + ex.Message + ".. LN: " + line + ".");
				return Result.Error;
			}
		}

		/// <summary>
		/// Load with "config.vdf" instead of "loginusers.vdf"
		/// </summary>
		internal Result CheckWithConfig()
		{
			Vars.Log.Append("Start: Sync.Steam.SteamInfo." + MethodBase.GetCurrentMethod().Name);
            
			var line = 3000;
            
			if (string.IsNullOrEmpty(SteamPath) || !File.Exists(Path.Combine(SteamPath, "config.vdf")))
			{
				LastError = Vars.Lang.GetString("ERROR_STEAM_NO_INSTALL");
				Vars.Log.AppendError("Sync.Steam.SteamInfo." + MethodBase.GetCurrentMethod().Name, "config.vdf not found.. LN: " + line + ".");
				return Result.Error;
			}

			var check = Result.Error;
			var keyName = string.Empty;

			try
			{
				line = 3100;
				
				var responseContent = File.ReadAllText(Path.Combine(SteamPath, "config.vdf"));

				if (string.IsNullOrEmpty(responseContent))
				{
					LastError = Vars.Lang.GetString("ERROR_STEAM_READ") + ".. Steam_N";
					Vars.Log.AppendError("Sync.Steam.SteamInfo." + MethodBase.GetCurrentMethod().Name, string.Format("Empty config.vdf.. LN: {0}", line));
					return Result.NotVerified;
				}

				// Parse nodes
				line = 3110;
				// Each name is looked up in the raw text to get the spelling and case the file
				// actually uses. The first case-insensitive quoted match anywhere in the file is
				// taken, and it is empty when the name is absent.
				var sSoftware = SearchVdfKeyName("Software", responseContent);
				line = 3111;
				var sValve = SearchVdfKeyName("Valve", responseContent);
				line = 3112;
				var sSteam = SearchVdfKeyName("Steam", responseContent);
				line = 3113;
				var sAccounts = SearchVdfKeyName("Accounts", responseContent);
				line = 3114;
				var sSteamId = SearchVdfKeyName("SteamID", responseContent);
                
				line = 3200;
				dynamic vdfContent = VdfConvert.Deserialize(responseContent);

				line = 3201;
				// Walks Software, then Valve, then Steam, then Accounts one level at a time. Each
				// step runs only if the one before it was found, so indexing a missing node never
				// happens.
				bool hasAccounts = NodeHasChild(vdfContent.Value, sSoftware);
				if (hasAccounts)
				{
					line = 3202;
					hasAccounts = NodeHasChild(vdfContent.Value[sSoftware], sValve);
				}
				if (hasAccounts)
				{
					line = 3203;
					hasAccounts = NodeHasChild(vdfContent.Value[sSoftware][sValve], sSteam);
				}
				if (hasAccounts)
				{
					line = 3204;
					hasAccounts = NodeHasChild(vdfContent.Value[sSoftware][sValve][sSteam], sAccounts);
				}

				if (!hasAccounts)
				{
					LastError = Vars.Lang.GetString("ERROR_STEAM_READ") + ": InstallConfigStore.Software.Valve.Steam.Accounts ";
					Vars.Log.AppendError("Sync.Steam.SteamInfo." + MethodBase.GetCurrentMethod().Name, string.Format("Steam accounts node not found.. LN: {0}", line));
					return Result.NotVerified;
				}

				line = 3250;
				VObject setAccounts = vdfContent.Value[sSoftware][sValve][sSteam][sAccounts];

				line = 3300;
				foreach (KeyValuePair<string, VToken> node in setAccounts)
				{
					line = 3305;
					keyName = node.Key;
                    
					// Account keys are matched to the cached AccountName case-sensitively. Only
					// that entry's SteamID is compared with the cached id.
					if (keyName != AccountName) continue;
                    
					line = 3305;
					var Value = GetNodeValue(node.Value, sSteamId);

					if (string.IsNullOrEmpty(Value)) continue;
                    
					line = 3310;
					ulong steamId = Helper.ParseUlong(Value, 0);
                    
					line = 3320;
					// The first entry whose name and parsed id both match verifies the account.
					// Entries with no SteamID, or with an unparsable one (parsed as 0), are
					// skipped.
					if (steamId != _SteamId || keyName != AccountName) continue;
                    
					Vars.Log.Append("Sync.Steam.SteamInfo.CheckWithConfig - Result: Verified");
					check = Result.OK;
					break;
				}

				line = 3400;
				// If no entry matches, the result is NotVerified instead of Error, which keeps a
				// missing account apart from a file that could not be read.
				if (check != Result.OK)
				{
					Vars.Log.Append("Sync.Steam.SteamInfo.CheckWithConfig - Result: Not Verified");
					LastError = Vars.Lang.GetString("ERROR_STEAM_NOT_VERIFIED");
					check = Result.NotVerified;
				}
			}
			catch (Exception ex)
			{
				LastError = Vars.Lang.GetString("ERROR_STEAM_READ") + ".. " + ex.Message + ".. LN: " + line + ".";
				Vars.Log.AppendError("Sync.Steam.SteamInfo." + MethodBase.GetCurrentMethod().Name, "Error: " + ex.Message + ".. LN: " + line + ".");
				return Result.Error;
			}

			if (check != Result.OK)
				Vars.Log.AppendError("Sync.Steam.SteamInfo." + MethodBase.GetCurrentMethod().Name, "Steam account not verified.");
			else
				Vars.Log.Append("Sync.Steam.SteamInfo." + MethodBase.GetCurrentMethod().Name);
            
			return check;
		}

		/// <summary>
		/// Search the vdf key value
		/// </summary>
		/// <param name="search">key name</param>
		/// <param name="content">vdf file content to search</param>
		/// <returns>string key-value or string.empty</returns>
		private string SearchVdfKeyName(string search, string content)
		{
			const RegexOptions caseinsensitive = RegexOptions.IgnoreCase | RegexOptions.ECMAScript;
			var regex = new Regex(Regex.Escape("\"") + search + Regex.Escape("\""), caseinsensitive);
			var result = regex.Match(content);

			return result.Success ? result.Value.Trim('\"').Trim() : string.Empty;
		}

		/// <summary>
		/// [key-names] or ({})
		/// </summary>
		/// <param name="node">parsed vdf node</param>
		/// <param name="key">node name</param>
		private string GetNodeValue(VToken node, string key)
		{
			string value = null;
			var hasNoChild = false;
			var SearchKey = string.Empty;
			var numline = 9000;
			
			try
			{
				numline = 9111;
				if (node == null)
				{
					hasNoChild = true;
				}

				numline = 9112;
				if (!hasNoChild && node[key] == null)
				{
					hasNoChild = true;
				}
				else if (hasNoChild && node[SearchKey] != null)
				{
					hasNoChild = false;
				}

				numline = 9113;
                
				// The fallback handles keys whose case differs from the requested one. The search
				// runs over the serialized node, so it can also see names in deeper levels; the
				// node[SearchKey] check then makes sure the match is a direct child.
				if (hasNoChild)
				{
					var sSearchKey = SearchVdfKeyName(key, node.ToString());
					SearchKey = sSearchKey;
					
					if (sSearchKey != string.Empty && node[SearchKey] != null)
					{
						key = SearchKey;
						hasNoChild = false;
					}
				}
                
				if (hasNoChild)
				{
					Vars.Log.AppendError("Sync.Steam.SteamInfo." + MethodBase.GetCurrentMethod().Name, string.Format("Key: [{0}] - LN: {1}", key, numline));
					return value;
				}

				numline = 9010;
				// ToString on a VValue gives its text; for a nested object it gives the serialized
				// block instead.
				value = node[key].ToString();
			}
			catch (Exception ex)
			{
				Vars.Log.AppendError("Sync.Steam.SteamInfo." + MethodBase.GetCurrentMethod().Name, string.Format("Key: [{0}] - LN: {1} - {2}", key, numline, ex.Message));
			}

			return value;
		}

		/// <summary>
		/// [key-names] or ({})
		/// </summary>
		/// <param name="node">vdf node</param>
		/// <param name="key">key name</param>
		private bool NodeHasChild(VObject node, string key)
		{
			var exists = false;
			var line = 9100;
			
			try
			{
				var hasNoChild = false;
				var SearchKey = string.Empty;
				
				if (node == null)
				{
					hasNoChild = true;
				}

				line = 9112;
				// An empty key can come from SearchVdfKeyName when the name does not appear in
				// config.vdf at all.
				if (!hasNoChild && string.IsNullOrEmpty(key))
				{
					hasNoChild = true;
				}

				line = 9114;
				if (!hasNoChild && node[key] == null)
				{
					hasNoChild = true;
				}
				else if (hasNoChild && node[SearchKey] != null)
				{
					hasNoChild = false;
				}

				line = 9116;
				if (hasNoChild)
				{
					var SearchTag = SearchVdfKeyName(key, node.ToString());
					SearchKey = SearchTag;
					
					if (SearchTag != string.Empty && node[SearchKey] != null)
					{
						key = SearchKey;
						hasNoChild = false;
					}
				}
                
				if (hasNoChild)
				{
					Vars.Log.Append("Sync.Steam.SteamInfo." + MethodBase.GetCurrentMethod().Name, string.Format("Key: [{0}] - LN: {1}", key, line));
					return exists;
				}
				
				line = 9120;
				exists = true;
			}
			catch (Exception ex)
			{
				Vars.Log.AppendError("Sync.Steam.SteamInfo." + MethodBase.GetCurrentMethod().Name, string.Format("Key: [{0}] - LN: {1} - {2}", key, line, ex.Message));
			}

			return exists;
		}
	}
}

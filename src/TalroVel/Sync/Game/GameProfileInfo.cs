/*
 * Describes a game profile: its engine type, name, profile file and an optional multiplayer ini
 * file. It turns the name into a +pf= command-line switch and sets JoinPassword in the MOTORSPORT
 * section of the multiplayer file through W32IniFile, logging outcomes to Vars.Log.
 */
using System;
using TalroVel.Sync.Utils;
namespace TalroVel.Sync.Game {
	internal class GameProfileInfo {
		// ReSharper disable once InconsistentNaming
		public enum GameProfileType {
			gMotor1,
			gMotor2,
			gMotor25
		}

		public GameProfileType ProfileType = GameProfileType.gMotor2;
		public string ProfileName = string.Empty;
		public string ProfileFile = string.Empty;
		public string MultiplayerFile = string.Empty;

		public GameProfileInfo() { }

		/// <summary>
		/// Both arguments are trimmed, so neither may be null.
		/// </summary>
		public GameProfileInfo(string profileName, string profileFile) {
			ProfileName = profileName.Trim();
			ProfileFile = profileFile.Trim();
		}

		public string GetProfileCmdline() {
			switch (ProfileType) {
				case GameProfileType.gMotor1:
				case GameProfileType.gMotor2:
				case GameProfileType.gMotor25:
					// A name "Race" gives "+pf=Race"; an empty name adds no switch.
					return ProfileName.Length > 0 ? string.Format("+pf={0}", ProfileName) : string.Empty;
			}
			return string.Empty;
		}

		/// <summary>
		/// Returns true when no multiplayer file is set or the file exists; returns false when it
		/// is missing or an exception is thrown, which is logged with its stack trace instead of
		/// being rethrown.
		/// </summary>
		public bool UpdateDediJoinPassword(string password) {
			try {
				if (MultiplayerFile.Length == 0)
				{
					Vars.Log.Append(@"ModProfileFile is not used, continued.");
					return true;
				}
				if (IOHelper.FileExists(MultiplayerFile)) {
					switch (ProfileType) {
						case GameProfileType.gMotor1:
						case GameProfileType.gMotor2:
						case GameProfileType.gMotor25:
							Vars.Log.Append(@"Update MultiplayerJoinPassword in ModProfileFile started.");
							var w32Ini = new W32IniFile(MultiplayerFile);
							w32Ini["MOTORSPORT"]["JoinPassword"] = password.Trim();

							break;
					}
					return true;
				}
				Vars.Log.Append(@"ModProfileFile '" + MultiplayerFile + @"' not found, continued.");
				return false;
			} catch (Exception ex) {
				Vars.Log.Append(@"Update MultiplayerJoinPassword in '" + MultiplayerFile + @"' with error: " + ex.Message + Helper.GetStackTrace(ex));
			}
			return false;
		}

		public override string ToString() => ProfileType + @": " + ProfileName + @": " + ProfileFile;
	}
}

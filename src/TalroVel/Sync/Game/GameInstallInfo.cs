/*
 * Describes one configured game installation: its enabled flag, sequence, name and base folder,
 * plus the GameInfo found by scanning that folder. The constructor and CreateFromIniString both
 * resolve GameInfo from the trimmed folder. An installation stays enabled only when that lookup
 * reports the game as found. The ini form is a '|'-separated line read as enabled flag, sequence,
 * name and folder.
 */
using System.Reflection;
using TalroVel.Sync.Utils;

namespace TalroVel.Sync.Game
{
    class GameInstallInfo
    {
        public int Sequence;
        public GameInfo GameInfo;
        public bool Enabled = true;
        public string Name = string.Empty;
        public string BaseFolder = string.Empty;

        public GameInstallInfo() {
        }

        public GameInstallInfo(string name, string baseFolder, int sequence = 0)
        {
            Vars.Log.Append(Vars.GetLogInfo());
            Name = name.Trim();
            BaseFolder = baseFolder.Trim();
            GameInfo = GameInfo.CreateFromBaseFolder(BaseFolder, string.Empty, false);
            Sequence = sequence;
            Enabled = GameInfo.GameFound;
            Vars.Log.Append(Vars.GetLogInfoEnd());
        }

        public static GameInstallInfo CreateFromIniString(string line)
        {
            Vars.Log.Append(Vars.GetLogInfo() + MethodBase.GetCurrentMethod().Name);
            string[] s = line.Split('|');

            // A count other than five is logged, but only fewer than four fields return null; four
            // or more fields are parsed from the first four, and any fifth field is ignored.
            if (s.Length != 5) {
                Vars.Log.Append($@"Error - Wrong line argument count:  {s.Length.ToString()}");
                Vars.Log.Append(Vars.GetLogInfoEnd() + MethodBase.GetCurrentMethod().Name);
                if (s.Length < 4) {
                    return null;
                }
            }

            var r = new GameInstallInfo {
                Enabled = Helper.ParseInt(s[0]) == 1,
                Sequence = Helper.ParseInt(s[1]),
                Name = s[2].Trim(),
                BaseFolder = s[3].Trim(),
            };

            r.GameInfo = GameInfo.CreateFromBaseFolder(r.BaseFolder, string.Empty, false);
            r.Enabled = r.Enabled && r.GameInfo.GameFound;
            Vars.Log.Append(Vars.GetLogInfoEnd() + MethodBase.GetCurrentMethod().Name);

            return r;
            }
    }
}

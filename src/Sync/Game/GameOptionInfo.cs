/*
 * Describes one game launch option: a display name, a command-line fragment that works as a format
 * string, and flags for saving to the ini and for exclusivity. A parameter value is stored either
 * directly through SetParameter or after an input box asks for it. GetCmdline then merges that
 * value into the fragment, and ToString joins the type, the name and that result.
 */
using Sync.Utils;
using System.Windows.Forms;

namespace Sync.Game
{
    public class GameOptionInfo
    {
        public string Name = "";
        public bool SaveToIni = true, IsExclusive;
        public string Cmdline = "";
        public InfoType Type = InfoType.Both;
        /// <summary>
        /// The first two constructors set this to None; only the third takes it as an argument.
        /// </summary>
        public ParameterType HasParameters;

        public string ParameterValue
        {
            get;
            private set;
        }

        /// <summary>
        /// Type keeps its initializer value, Both, since this constructor does not set it.
        /// </summary>
        public GameOptionInfo(string name, string cmdline, bool saveToIni, bool exclusive)
        {
            Name = name;
            Cmdline = cmdline;
            HasParameters = ParameterType.None;
            SaveToIni = saveToIni;
            IsExclusive = exclusive;
        }

        public GameOptionInfo(string name, string cmdline, bool saveToIni, bool exclusive, InfoType type)
        {
            Name = name;
            Cmdline = cmdline;
            HasParameters = ParameterType.None;
            Type = type;
            SaveToIni = saveToIni;
            IsExclusive = exclusive;
        }

        public GameOptionInfo(string name, string cmdline, bool saveToIni, bool exclusive, ParameterType hasParameters, InfoType type)
        {
            Name = name;
            Cmdline = cmdline;
            HasParameters = hasParameters;
            Type = type;
            SaveToIni = saveToIni;
            IsExclusive = exclusive;
        }

        public bool SetParameterFromInputBox()
        {
            Vars.Log.Append("/// InputBox asking for a cmdline parameter...\r\n");

            string strValue = "";
            // Only Cancel aborts. Any other result stores the text and returns true, even when the
            // entry is empty.
            if (DialogResult.Cancel == InputBox.Show(Name, Vars.Lang.GetString("cmdline_insert_param", Name), ref strValue))
            {
                Vars.Log.Append("Adding of a cmdline was analytically canceled");
                Vars.Log.Append("///\r\n\r\n");

                return false;
            }

            SetParameter(strValue);

            Vars.Log.Append("Cmdline parameter is: " + GetCmdline());
            Vars.Log.Append("///\r\n\r\n");

            return true;
        }

        public void SetParameter(string parameter)
        {
            // Surrounding spaces are trimmed; a null argument throws NullReferenceException here.
            ParameterValue = parameter.Trim();
        }

        public string GetCmdline()
        {
            // Cmdline is the format string, so {0} takes the parameter: "-port {0} " with "27015"
            // gives " -port 27015". The leading space lets fragments be appended one after
            // another, and an unset parameter leaves {0} empty.
            return string.Format(" " + Cmdline.Trim(), ParameterValue);
        }

        public override string ToString()
        {
            return Type + "|" + Name + "|" + GetCmdline();
        }

        public enum ParameterType
        {
            None = 0,
            FromSetting = 1,
            FromInputBox = 2
        }

        public enum InfoType
        {
            Client = 0,
            Server = 1,
            Both = 2
        }
    }
}

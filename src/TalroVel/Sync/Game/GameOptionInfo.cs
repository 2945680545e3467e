/*
 * Holds one game command-line option: its display name, a format string for its argument, whether
 * it is saved to the ini, whether it is exclusive, and whether it applies to client, server or
 * both. A parameter value is either set directly or asked from the user through an input box.
 * GetCmdline then substitutes that value into the format string.
 */
using TalroVel.Sync.Utils;
using System;
using System.Windows.Forms;

namespace TalroVel.Sync.Game
{
    public class GameOptionInfo
    {
        public string Cmdline = string.Empty;
        public string Name = string.Empty;
        public bool SaveToIni = true;
        public ParameterType HasParameters;
        public InfoType Type = InfoType.Both;
        public bool IsExclusive;

        /// <summary>
        /// Null until SetParameter runs; String.Format renders a null argument as empty text.
        /// </summary>
        public string ParameterValue { get; private set; }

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

        /// <summary>
        /// Returns false and leaves ParameterValue unchanged when the box is cancelled; any other
        /// dialog result stores the trimmed text and returns true.
        /// </summary>
        public bool SetParameterFromInputBox()
        {
            Vars.Log.Append(Vars.GetLogInfo());
            string s = string.Empty;

            if (DialogResult.Cancel == InputBox.Show(Name, Vars.Lang.GetString("MsgBoxInputCmdlineParameter", Name), ref s)) {
                Vars.Log.Append(Vars.LogInfoCancel);
                Vars.Log.Append(Vars.GetLogInfoEnd());
                return false;
            }
            else {
                SetParameter(s);
            }

            Vars.Log.Append(@"Result: " + GetCmdline());
            Vars.Log.Append(Vars.GetLogInfoEnd());

            return true;
        }

        public void SetParameter(string parameter)
        {
            ParameterValue = parameter.Trim();
        }

        /// <summary>
        /// Cmdline is the format string and ParameterValue fills {0}; e.g. Cmdline "+map {0}" with
        /// value "dm1" gives " +map dm1". The leading space lets several options be appended one
        /// after another.
        /// </summary>
        public string GetCmdline()
        {
            return String.Format(" " + Cmdline.Trim(), ParameterValue);
        }

        public override string ToString()
        {
            return Type + " - " + Name + " - " + GetCmdline();
        }

        public enum InfoType
        {
            Client,
            Server,
            Both
        }

        public enum ParameterType
        {
            None,
            FromSetting,
            FromInputBox
        }
    }
}

// Stands in for Gameloop.Vdf (Vdf.NET), the reader of Valve's KeyValues text format (.vdf) used for
// the platform client's loginusers.vdf and config.vdf: VdfConvert.Deserialize and the token tree
// VProperty (a key with its value), VObject (a { } block of properties) and VValue (a text value).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Gameloop.Vdf.Linq;

namespace Gameloop.Vdf
{
    public static class VdfConvert
    {
        /// <summary>
        /// SteamInfo.LoadFromLoginUsers / CheckWithConfig: the root property of the text, e.g.
        /// "users" { ... } for loginusers.vdf.
        /// </summary>
        public static VProperty Deserialize(string value)
        {
            if (value == null) throw new ArgumentNullException("value");
            VdfTextReader reader = new VdfTextReader(value);
            VProperty root = reader.ReadProperty();
            if (root == null) throw new VdfException("The VDF text holds no property.", reader.Line);
            return root;
        }
    }

    internal class VdfException : Exception
    {
        public VdfException(string message, int line)
            : base(message + " (line " + line + ")")
        {
        }
    }

    /// <summary>
    /// Splits the text into keys, values and braces: quoted strings with \" \\ \n \t escapes,
    /// unquoted words, // comments to the end of the line, and [$PLATFORM] conditions (skipped).
    /// </summary>
    internal class VdfTextReader
    {
        private readonly string text;
        private int pos;
        internal int Line = 1;

        internal VdfTextReader(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// Key followed by a text value or a { } block; null at the end of the text.
        /// </summary>
        internal VProperty ReadProperty()
        {
            bool quoted;
            string key = ReadToken(out quoted);
            if (key == null) return null;
            if (!quoted && (key == "{" || key == "}"))
                throw new VdfException("Key expected, found '" + key + "'.", Line);

            string value = ReadToken(out quoted);
            if (value == null) throw new VdfException("Value expected after key '" + key + "'.", Line);
            if (!quoted && value == "}") throw new VdfException("Value expected after key '" + key + "'.", Line);

            if (!quoted && value == "{")
                return new VProperty(key, ReadObject());
            return new VProperty(key, new VValue(value));
        }

        private VObject ReadObject()
        {
            VObject obj = new VObject();
            while (true)
            {
                SkipBlank();
                if (pos >= text.Length) throw new VdfException("Missing '}'.", Line);
                if (text[pos] == '}')
                {
                    pos++;
                    return obj;
                }
                VProperty property = ReadProperty();
                if (property == null) throw new VdfException("Missing '}'.", Line);
                obj.Add(property);
            }
        }

        private string ReadToken(out bool quoted)
        {
            quoted = false;
            SkipBlank();
            if (pos >= text.Length) return null;

            char c = text[pos];
            if (c == '{' || c == '}')
            {
                pos++;
                return c.ToString();
            }

            StringBuilder sb = new StringBuilder();
            if (c == '"')
            {
                quoted = true;
                pos++;
                while (true)
                {
                    if (pos >= text.Length) throw new VdfException("Missing closing quote.", Line);
                    c = text[pos++];
                    if (c == '"') break;
                    if (c == '\n') Line++;
                    if (c == '\\' && pos < text.Length)
                    {
                        char e = text[pos++];
                        switch (e)
                        {
                            case 'n': sb.Append('\n'); break;
                            case 't': sb.Append('\t'); break;
                            case '\\': sb.Append('\\'); break;
                            case '"': sb.Append('"'); break;
                            default: sb.Append('\\').Append(e); break;
                        }
                        continue;
                    }
                    sb.Append(c);
                }
                return sb.ToString();
            }

            while (pos < text.Length)
            {
                c = text[pos];
                if (char.IsWhiteSpace(c) || c == '"' || c == '{' || c == '}') break;
                if (c == '/' && pos + 1 < text.Length && text[pos + 1] == '/') break;
                sb.Append(c);
                pos++;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Whitespace, // comments and [$WIN32]-style conditions.
        /// </summary>
        private void SkipBlank()
        {
            while (pos < text.Length)
            {
                char c = text[pos];
                if (c == '\n')
                {
                    Line++;
                    pos++;
                }
                else if (char.IsWhiteSpace(c) || c == '\uFEFF')
                {
                    pos++;
                }
                else if (c == '/' && pos + 1 < text.Length && text[pos + 1] == '/')
                {
                    while (pos < text.Length && text[pos] != '\n') pos++;
                }
                else if (c == '[' && pos + 1 < text.Length && (text[pos + 1] == '$' || text[pos + 1] == '!'))
                {
                    while (pos < text.Length && text[pos] != ']' && text[pos] != '\n') pos++;
                    if (pos < text.Length && text[pos] == ']') pos++;
                }
                else
                {
                    break;
                }
            }
        }
    }
}

namespace Gameloop.Vdf.Linq
{
    public abstract class VToken
    {
        /// <summary>
        /// SteamInfo.GetNodeValue: node[key] on any token. Only a VObject has children; on a text
        /// value the lookup is an error.
        /// </summary>
        public virtual VToken this[string key]
        {
            get { throw new InvalidOperationException("Cannot look up key '" + key + "' on " + GetType().Name + "."); }
        }

        internal abstract void WriteTo(StringBuilder sb, int indent);

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\t': sb.Append("\\t"); break;
                    default: sb.Append(c); break;
                }
            }
            sb.Append('"');
        }

        /// <summary>
        /// The token as VDF text (a text value: the value itself). SteamInfo searches this text for
        /// the quoted spelling of a key.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            WriteTo(sb, 0);
            return sb.ToString();
        }
    }

    /// <summary>
    /// A key with its value: vdfContent.Key / vdfContent.Value (SteamInfo).
    /// </summary>
    public class VProperty : VToken
    {
        public string Key { get; private set; }
        public VToken Value { get; private set; }

        public VProperty(string key, VToken value)
        {
            if (key == null) throw new ArgumentNullException("key");
            Key = key;
            Value = value;
        }

        internal override void WriteTo(StringBuilder sb, int indent)
        {
            sb.Append('\t', indent);
            WriteString(sb, Key);
            if (Value is VObject)
            {
                sb.Append('\n');
                Value.WriteTo(sb, indent);
            }
            else
            {
                sb.Append("\t\t");
                Value.WriteTo(sb, indent);
            }
        }
    }

    /// <summary>
    /// A { } block. Children keep the order of the file; a key lookup is case-sensitive and, for a
    /// key given twice, finds the first one. Enumerating gives KeyValuePair&lt;string, VToken&gt;
    /// (SteamInfo: foreach over setAccounts and over vdfContent.Value).
    /// </summary>
    public class VObject : VToken, IEnumerable<KeyValuePair<string, VToken>>
    {
        private readonly List<VProperty> properties = new List<VProperty>();
        private readonly Dictionary<string, VProperty> first = new Dictionary<string, VProperty>(StringComparer.Ordinal);

        internal void Add(VProperty property)
        {
            properties.Add(property);
            if (!first.ContainsKey(property.Key))
                first.Add(property.Key, property);
        }

        /// <summary>
        /// The value under key, or null when the block has no such key (SteamInfo.NodeHasChild,
        /// GetNodeValue: node[key] == null; vdfContent.Value[sSoftware][sValve]...).
        /// </summary>
        public override VToken this[string key]
        {
            get
            {
                VProperty property;
                if (key != null && first.TryGetValue(key, out property))
                    return property.Value;
                return null;
            }
        }

        public IEnumerator<KeyValuePair<string, VToken>> GetEnumerator()
        {
            foreach (VProperty property in properties)
                yield return new KeyValuePair<string, VToken>(property.Key, property.Value);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal override void WriteTo(StringBuilder sb, int indent)
        {
            sb.Append('\t', indent).Append("{\n");
            foreach (VProperty property in properties)
            {
                property.WriteTo(sb, indent + 1);
                sb.Append('\n');
            }
            sb.Append('\t', indent).Append('}');
        }
    }

    /// <summary>
    /// A text value; ToString() gives the text (SteamInfo.GetNodeValue: node[key].ToString()).
    /// </summary>
    public class VValue : VToken
    {
        public object Value { get; private set; }

        public VValue(object value)
        {
            Value = value;
        }

        public override string ToString()
        {
            return Value == null ? string.Empty : Value.ToString();
        }

        internal override void WriteTo(StringBuilder sb, int indent)
        {
            WriteString(sb, ToString());
        }
    }
}

// Stands in for Codeplex.Data.DynamicJson (the DynamicJson library): a JSON text read into a dynamic
// object. The text is parsed by the framework's JSON reader (JsonReaderWriterFactory, JSON mapped to
// XML) and the XML is exposed through DynamicObject. As in the original, a JSON object or array comes
// back as a DynamicJson, a string as string, a number as double, true/false as bool and null as null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Codeplex.Data
{
    public sealed class DynamicJson : DynamicObject
    {
        private const string TYPE_OBJECT = "object";
        private const string TYPE_ARRAY = "array";

        private readonly XElement xml;
        private readonly bool isArray;

        private DynamicJson(XElement element, bool array)
        {
            xml = element;
            isArray = array;
        }

        /// <summary>
        /// SteamInfo.CheckPlayerSummary: DynamicJson.Parse(responseContent).
        /// </summary>
        public static dynamic Parse(string json)
        {
            return Parse(json, Encoding.UTF8);
        }

        /// <summary>
        /// CustomerInfo.UpdateFromServer: DynamicJson.Parse(SyncXML, Encoding.UTF8). The encoding
        /// is the one the text is handed to the JSON reader in (UTF-8 or UTF-16).
        /// </summary>
        public static dynamic Parse(string json, Encoding encoding)
        {
            if (json == null) throw new ArgumentNullException("json");
            // A byte order mark that came along with downloaded text is not part of the JSON.
            byte[] bytes = encoding.GetBytes(json.TrimStart('\uFEFF'));
            using (XmlDictionaryReader reader = JsonReaderWriterFactory.CreateJsonReader(bytes, 0, bytes.Length, encoding, XmlDictionaryReaderQuotas.Max, null))
            {
                return ToValue(XElement.Load(reader));
            }
        }

        /// <summary>
        /// json.IsDefined("name") and its short form json.name() (SteamInfo: playerSummary.response(),
        /// player.personaname(); CustomerInfo: P.Styling(), P.DediServers()).
        /// </summary>
        public bool IsDefined(string name)
        {
            return !isArray && FindMember(name) != null;
        }

        /// <summary>
        /// SteamInfo: playerSummary.response.players.IsDefined(0), an array index in range.
        /// </summary>
        public bool IsDefined(int index)
        {
            return isArray && index >= 0 && index < xml.Elements().Count();
        }

        /// <summary>
        /// Helper.GetJsonValue: json.ContainsKey(key), the same test as IsDefined(key).
        /// </summary>
        public bool ContainsKey(string key)
        {
            return IsDefined(key);
        }

        /// <summary>
        /// The value as JSON text.
        /// </summary>
        public override string ToString()
        {
            // The JSON writer expects the top element to be called "root"; only the type attribute
            // is carried over (a member's own name attribute does not belong there).
            XElement root = new XElement("root", xml.Attribute("type"), xml.Nodes());
            using (MemoryStream ms = new MemoryStream())
            {
                using (XmlDictionaryWriter writer = JsonReaderWriterFactory.CreateJsonWriter(ms, new UTF8Encoding(false), false))
                {
                    root.WriteTo(writer);
                    writer.Flush();
                }
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        // P.Config, jsonseries.Info, player.personaname ...
        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            result = null;
            if (isArray) return false;
            XElement member = FindMember(binder.Name);
            if (member == null) return false;
            result = ToValue(member);
            return true;
        }

        // playerSummary["response"]["players"][0]
        public override bool TryGetIndex(GetIndexBinder binder, object[] indexes, out object result)
        {
            result = null;
            if (indexes.Length != 1 || indexes[0] == null) return false;

            object index = indexes[0];
            if (index is string)
            {
                if (isArray) return false;
                XElement member = FindMember((string)index);
                if (member == null) return false;
                result = ToValue(member);
                return true;
            }

            if (!isArray || !(index is int || index is long || index is short || index is byte || index is double))
                return false;
            double position = Convert.ToDouble(index, CultureInfo.InvariantCulture);
            XElement item = xml.Elements().ElementAtOrDefault((int)position);
            if (position < 0 || position != Math.Floor(position) || item == null) return false;
            result = ToValue(item);
            return true;
        }

        // json.name() is short for json.IsDefined("name").
        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
        {
            result = null;
            if (args.Length != 0) return false;
            result = IsDefined(binder.Name);
            return true;
        }

        // foreach over an array or object, and casts to arrays, lists and string. (The class is
        // sealed so that an explicit cast such as (IEnumerable)json also comes here instead of
        // being bound as a plain reference cast.)
        public override bool TryConvert(ConvertBinder binder, out object result)
        {
            return TryConvertTo(binder.Type, out result);
        }

        private bool TryConvertTo(Type type, out object result)
        {
            result = null;

            if (type == typeof(object) || type == typeof(DynamicJson))
            {
                result = this;
                return true;
            }

            if (type == typeof(string))
            {
                result = ToString();
                return true;
            }

            // An array gives its elements, an object its members as name/value pairs.
            if (type == typeof(IEnumerable) || type == typeof(IEnumerable<object>))
            {
                if (isArray)
                    result = xml.Elements().Select(e => ToValue(e)).ToList();
                else
                    result = xml.Elements().Select(e => new KeyValuePair<string, object>(MemberName(e), ToValue(e))).ToList();
                return true;
            }

            if (!isArray) return false;

            // object[], string[], int[] ...
            if (type.IsArray && type.GetArrayRank() == 1)
            {
                Type elementType = type.GetElementType();
                List<XElement> items = xml.Elements().ToList();
                Array array = Array.CreateInstance(elementType, items.Count);
                for (int i = 0; i < items.Count; i++)
                    array.SetValue(ConvertElement(items[i], elementType), i);
                result = array;
                return true;
            }

            // List<string>, List<int>, IList<T>, ICollection<T>, IEnumerable<T>
            if (type.IsGenericType)
            {
                Type definition = type.GetGenericTypeDefinition();
                if (definition == typeof(List<>) || definition == typeof(IList<>) || definition == typeof(ICollection<>)
                    || definition == typeof(IEnumerable<>) || definition == typeof(IReadOnlyList<>) || definition == typeof(IReadOnlyCollection<>))
                {
                    Type elementType = type.GetGenericArguments()[0];
                    IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
                    foreach (XElement item in xml.Elements())
                        list.Add(ConvertElement(item, elementType));
                    result = list;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// One array element as the element type of the array or list being asked for.
        /// </summary>
        private static object ConvertElement(XElement element, Type type)
        {
            object value = ToValue(element);
            if (type == typeof(object)) return value;

            DynamicJson nested = value as DynamicJson;
            if (nested != null)
            {
                object converted;
                if (nested.TryConvertTo(type, out converted)) return converted;
                throw new InvalidCastException("Cannot convert JSON " + (nested.isArray ? TYPE_ARRAY : TYPE_OBJECT) + " to " + type.Name + ".");
            }

            if (value == null)
            {
                if (!type.IsValueType || Nullable.GetUnderlyingType(type) != null) return null;
                throw new InvalidCastException("Cannot convert JSON null to " + type.Name + ".");
            }

            // Numbers keep the digits as written (a long id stays exact as text).
            if (type == typeof(string)) return element.Value;

            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsEnum)
            {
                if (value is string) return Enum.Parse(target, (string)value, true);
                return Enum.ToObject(target, Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The .NET value of a JSON element: DynamicJson for objects and arrays, otherwise string,
        /// double, bool or null.
        /// </summary>
        private static object ToValue(XElement element)
        {
            XAttribute typeAttribute = element.Attribute("type");
            string type = typeAttribute == null ? "string" : typeAttribute.Value;
            switch (type)
            {
                case TYPE_OBJECT:
                    return new DynamicJson(element, false);
                case TYPE_ARRAY:
                    return new DynamicJson(element, true);
                case "number":
                    return double.Parse(element.Value, NumberStyles.Float, CultureInfo.InvariantCulture);
                case "boolean":
                    return bool.Parse(element.Value);
                case "null":
                    return null;
                default:
                    return element.Value;
            }
        }

        private XElement FindMember(string name)
        {
            return xml.Elements().FirstOrDefault(e => MemberName(e) == name);
        }

        /// <summary>
        /// A member name that is a valid XML name is the element name. Any other name (empty,
        /// starting with a digit, holding spaces ...) is written by the reader as
        /// &lt;a:item xmlns:a="item" item="name"&gt;.
        /// </summary>
        private static string MemberName(XElement element)
        {
            if (element.Name.LocalName == "item" && element.Name.NamespaceName == "item")
            {
                XAttribute name = element.Attribute("item");
                if (name != null) return name.Value;
            }
            return element.Name.LocalName;
        }
    }
}

/*
 * Holds one dedicated server's sim, name, address, password and series IDs, read from the Data
 * member of a dynamic JSON object through Helper.Pop with empty defaults, and builds its connect
 * string.
 */
using System.Collections.Generic;
using TalroVel.Sync.Utils;
namespace TalroVel.Sync.Game {
	internal class DediServerInfo {
		public string Sim = string.Empty;
		public string Address = string.Empty;
		public string Name = string.Empty;
		public string Password = string.Empty;
		public List<int> SeriesIDs = new List<int>();

		public DediServerInfo(dynamic json) {
			Sim = Helper.Pop(json.Data, @"Sim", string.Empty).ToString();
			Name = Helper.Pop(json.Data, @"Name", string.Empty).ToString();
			Address = Helper.Pop(json.Data, @"Host", string.Empty).ToString();
			Password = Helper.Pop(json.Data, @"Password", string.Empty).ToString();
			SeriesIDs = Helper.Pop(json.Data, @"SeriesIDs", new List<int>());
		}

		public override string ToString() {
			return Name;
		}

		public string GetConnectStringISI() {
			// With Address "host:1234" and Password "abc" this gives "host:1234:abc"; an empty
			// password gives just "host:1234".
			return Password.Length > 0 ? $"{Address}:{Password}" : $"{Address}";
		}
	}
}

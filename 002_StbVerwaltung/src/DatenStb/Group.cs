/*
 * Each Group can hold further Group objects in group, so instances form a tree. Any node can carry
 * an Stb in deviceData, plus a license flag, a validity flag and allowed and used device counts.
 */
using System.Collections.Generic;
using StbVerwaltung.DatenJson;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StbVerwaltung.DatenStb
{
	public class Group
	{
		public Group()
		{

		}

		public Group(string json)
		{
			JObject jObject = JObject.Parse(json);
			dynamic groupObject = new JObject();

			groupObject.group = new JArray();
			groupObject.Name = jObject["name"];
		}

		public string name { get; set; }
		public bool device { get; set; }
		public Stb deviceData { get; set; }
		public List<Group> group { get; set; }
		public bool license { get; set; }
		public int licenseAllowedDevices { get; set; }
		public int licenseUsedDevices { get; set; }
		public bool licenseValid { get; set; }
		
	}
}

// Stand-in for the Unity 4 engine (UnityEngine): PlayerPrefs kept in a file under Application.persistentDataPath, read at first use.
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> loaded;

		private static string file { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.xml"); } }

		private static Dictionary<string, object> prefs
		{
			get
			{
				if (loaded == null)
				{
					loaded = new Dictionary<string, object>();
					if (File.Exists(file))
					{
						foreach (XElement pref in XElement.Load(file).Elements())
							loaded[(string)pref.Attribute("name")] = (string)pref.Attribute("type") == "float" ? (object)(float)pref : pref.Value;
					}
				}
				return loaded;
			}
		}

		private static T Get<T>(string key, T defaultValue)
		{
			object value;
			return prefs.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key) { return Get(key, ""); }
		public static void SetFloat(string key, float value) { prefs[key] = value; }
		public static void SetString(string key, string value) { prefs[key] = value; }
		public static bool HasKey(string key) { return prefs.ContainsKey(key); }

		public static void DeleteAll()
		{
			File.Delete(file);
			loaded = null;
		}

		/// <summary>
		/// Only this call writes the file. Unity also saves PlayerPrefs on quit.
		/// </summary>
		public static void Save()
		{
			XElement root = new XElement("unity_prefs");
			foreach (KeyValuePair<string, object> pref in prefs)
				root.Add(new XElement("pref", new XAttribute("name", pref.Key), new XAttribute("type", pref.Value is float ? "float" : "string"), pref.Value));
			root.Save(file);
		}
	}
}

// Stand-in for Unity's PlayerPrefs: kept in a file in the folder named by GAME_PLAYERPREFS_DIR (default: a folder in the temp dir).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		public const string FolderVariable = "GAME_PLAYERPREFS_DIR";

		static Dictionary<string, string> s_Values;
		static string s_Folder;

		internal static string Folder
		{
			get
			{
				if (s_Folder == null)
				{
					string dir = Environment.GetEnvironmentVariable(FolderVariable);
					s_Folder = string.IsNullOrEmpty(dir) ? Path.Combine(Path.GetTempPath(), "game-playerprefs") : dir;
					Directory.CreateDirectory(s_Folder);
				}
				return s_Folder;
			}
		}

		static string FilePath { get { return Path.Combine(Folder, "playerprefs.txt"); } }

		// Values are stored as type letter + text: i (int) or s (string).
		static Dictionary<string, string> Values
		{
			get
			{
				if (s_Values == null)
				{
					s_Values = new Dictionary<string, string>();
					if (File.Exists(FilePath))
						foreach (string line in File.ReadAllLines(FilePath))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0)
								s_Values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
						}
				}
				return s_Values;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else
					sb.Append(c);
			}
			return sb.ToString();
		}

		static string Get(string key, char kind)
		{
			string v;
			if (key != null && Values.TryGetValue(key, out v) && v.Length > 0 && v[0] == kind)
				return v.Substring(1);
			return null;
		}

		static void Set(string key, char kind, string value)
		{
			Values[key] = kind + value;
			// Each change is written to the file at once here, unlike Unity, which keeps changes
			// in memory until Save is called or the application quits.
			Save();
		}

		public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }

		public static int GetInt(string key, int defaultValue)
		{
			string v = Get(key, 'i');
			return v != null ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		}

		public static string GetString(string key, string defaultValue) { return Get(key, 's') ?? defaultValue; }

		public static bool HasKey(string key) { return key != null && Values.ContainsKey(key); }

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, string> p in Values)
				sb.Append(Escape(p.Key)).Append('\t').Append(Escape(p.Value)).Append('\n');
			File.WriteAllText(FilePath, sb.ToString());
		}

		// Forgets what is loaded; the next access reads the folder named by GAME_PLAYERPREFS_DIR again (folder: null)
		// or the given folder.
		internal static void Reset(string folder)
		{
			s_Values = null;
			s_Folder = null;
			if (folder != null)
			{
				Directory.CreateDirectory(folder);
				s_Folder = folder;
			}
		}
	}
}

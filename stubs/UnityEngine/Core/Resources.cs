// Stand-in for Unity's Resources: text assets from the Resources folder beside the build, and registered assets.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	// Anything else answers null, as Unity does for a missing asset.
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> s_Registered = new Dictionary<string, Object>();
		static readonly Dictionary<string, TextAsset> s_Loaded = new Dictionary<string, TextAsset>();
		internal static string s_Folder;
		static List<KeyValuePair<string, string>> s_Files;

		internal static string Folder
		{
			get { return s_Folder ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
		}

		static string Normalize(string path) { return path.Replace('\\', '/').Trim('/'); }

		static Object Match(Object asset, Type type)
		{
			if (type.IsInstanceOfType(asset))
				return asset;
			GameObject go = asset as GameObject;
			if (go != null && typeof(Component).IsAssignableFrom(type))
				return go.GetComponent(type);
			return null;
		}

		static TextAsset LoadText(string file)
		{
			string key = Path.GetFullPath(file);
			TextAsset t;
			if (!s_Loaded.TryGetValue(key, out t))
			{
				t = new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
				s_Loaded[key] = t;
			}
			return t;
		}

		// Files of the Resources folder by their path without extension, compared ignoring case as Unity does.
		static List<KeyValuePair<string, string>> Files()
		{
			if (s_Files == null)
			{
				s_Files = new List<KeyValuePair<string, string>>();
				if (Directory.Exists(Folder))
					foreach (string file in Directory.GetFiles(Folder, "*", SearchOption.AllDirectories))
						if (!file.EndsWith(".meta", StringComparison.Ordinal))
						{
							string rel = Path.GetRelativePath(Folder, file).Replace('\\', '/');
							string dir = Path.GetDirectoryName(rel).Replace('\\', '/');
							string key = (dir.Length > 0 ? dir + "/" : "") + Path.GetFileNameWithoutExtension(rel);
							s_Files.Add(new KeyValuePair<string, string>(key, file));
						}
				s_Files.Sort((x, y) => string.CompareOrdinal(x.Key, y.Key));
			}
			return s_Files;
		}

		static string FindFile(string path)
		{
			foreach (KeyValuePair<string, string> f in Files())
				if (string.Equals(f.Key, path, StringComparison.OrdinalIgnoreCase))
					return f.Value;
			return null;
		}

		static Object Load(string path, Type systemTypeInstance)
		{
			path = Normalize(path);
			Object asset;
			if (s_Registered.TryGetValue(path, out asset))
				return asset ? Match(asset, systemTypeInstance) : null;
			// Any file in the folder loads as a TextAsset here, whatever its extension, unlike
			// Unity, where only text and bytes files are text assets and others, such as images,
			// load as their own asset types.
			if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
				return null;
			string file = FindFile(path);
			return file != null ? LoadText(file) : null;
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			path = Normalize(path);
			List<Object> found = new List<Object>();
			string prefix = path.Length > 0 ? path + "/" : "";
			foreach (KeyValuePair<string, Object> p in s_Registered)
				if (p.Key.StartsWith(prefix, StringComparison.Ordinal) && p.Value)
				{
					Object o = Match(p.Value, systemTypeInstance);
					if (o != null)
						found.Add(o);
				}
			if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
				foreach (KeyValuePair<string, string> f in Files())
					if (f.Key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
						found.Add(LoadText(f.Value));
			return found.ToArray();
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			return Array.ConvertAll(LoadAll(path, typeof(T)), o => (T)o);
		}

		/// <summary>
		/// Nothing is unloaded here and loaded text assets stay cached, unlike Unity, which frees
		/// assets that nothing references.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}

		internal static void SetFolder(string folder)
		{
			s_Folder = folder;
			s_Files = null;
			s_Loaded.Clear();
		}

		internal static void Reset()
		{
			s_Registered.Clear();
			s_Loaded.Clear();
			s_Files = null;
		}
	}
}

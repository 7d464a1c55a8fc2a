// Stand-in for Unity's AssetBundle and AssetBundleManifest, in a plain text format of the stand-in's own.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	// Format: UTF-8 lines, tab-separated:
	//   AssetBundle                    first line
	//   manifest                       the bundle holds an AssetBundleManifest named "assetbundlemanifest"
	//   bundle <name> <hash>           a bundle listed by that manifest (hash: 32 hex digits)
	//   text <name> <base64 content>   a TextAsset
	public class AssetBundle : Object
	{
		readonly Dictionary<string, Object> m_Assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		AssetBundle()
		{
		}

		internal static AssetBundle Read(byte[] data)
		{
			string[] lines = Encoding.UTF8.GetString(data).Replace("\r", "").Split('\n');
			if (lines.Length == 0 || lines[0].Trim() != "AssetBundle")
				return null;
			AssetBundle b = new AssetBundle();
			AssetBundleManifest manifest = null;
			foreach (string line in lines)
			{
				string[] f = line.Split('\t');
				if (f[0] == "manifest")
					manifest = new AssetBundleManifest();
				else if (f[0] == "bundle" && f.Length >= 3 && manifest != null)
					manifest.m_Bundles[f[1]] = Hash128.Parse(f[2]);
				else if (f[0] == "text" && f.Length >= 3)
					b.m_Assets[f[1]] = new TextAsset(f[1], Convert.FromBase64String(f[2]));
			}
			if (manifest != null)
				b.m_Assets["assetbundlemanifest"] = manifest;
			return b;
		}

		public bool Contains(string name) { return m_Assets.ContainsKey(name); }

		public T LoadAsset<T>(string name) where T : Object
		{
			Object o;
			return m_Assets.TryGetValue(name, out o) ? o as T : null;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			m_Destroyed = true;
		}
	}

	public class AssetBundleManifest : Object
	{
		internal readonly Dictionary<string, Hash128> m_Bundles = new Dictionary<string, Hash128>();

		internal AssetBundleManifest()
		{
			name = "assetbundlemanifest";
		}

		public string[] GetAllAssetBundles() { return new List<string>(m_Bundles.Keys).ToArray(); }

		public Hash128 GetAssetBundleHash(string assetBundleName)
		{
			Hash128 h;
			return m_Bundles.TryGetValue(assetBundleName, out h) ? h : new Hash128();
		}
	}
}

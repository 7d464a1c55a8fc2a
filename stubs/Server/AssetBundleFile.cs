// Stands in for the game's asset bundle server: files in the engine stand-in's plain asset bundle format.
using System.Text;

namespace StandInServer
{
	public static class AssetBundleFile
	{
		/// <summary>
		/// A bundle holding an AssetBundleManifest that lists no bundles: the client then has
		/// nothing to download.
		/// </summary>
		public static byte[] Manifest()
		{
			return Encoding.UTF8.GetBytes("AssetBundle\nmanifest\n");
		}
	}
}

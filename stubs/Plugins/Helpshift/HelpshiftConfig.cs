// Stands in for the Helpshift SDK's HelpshiftConfig (the install settings the SDK keeps in the project).
using System.Collections.Generic;

namespace Helpshift
{
	public class HelpshiftConfig
	{
		private static HelpshiftConfig instance;

		private HelpshiftConfig()
		{
		}

		public static HelpshiftConfig Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new HelpshiftConfig();
				}
				return instance;
			}
		}

		/// <summary>No settings were made here, so each call answers a new, empty, changeable map.</summary>
		public Dictionary<string, object> getInstallConfig()
		{
			return new Dictionary<string, object>();
		}
	}
}

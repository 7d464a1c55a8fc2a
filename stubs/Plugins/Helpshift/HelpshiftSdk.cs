// Stands in for the Helpshift SDK (support chat and FAQs): keeps what it is given; there is no support desk, so nothing is shown and no notification comes.
using System.Collections.Generic;

namespace Helpshift
{
	public class HelpshiftSdk
	{
		private static HelpshiftSdk instance;

		private string apiKey;
		private string domainName;
		private string appId;
		private Dictionary<string, object> installConfig;
		private string userIdentifier;
		private Dictionary<string, object> metaData;

		private HelpshiftSdk()
		{
		}

		public static HelpshiftSdk getInstance()
		{
			if (instance == null)
			{
				instance = new HelpshiftSdk();
			}
			return instance;
		}

		public void install(string apiKey, string domainName, string appId, Dictionary<string, object> config)
		{
			this.apiKey = apiKey;
			this.domainName = domainName;
			this.appId = appId;
			installConfig = config;
		}

		public void registerDelegates()
		{
		}

		/// <summary>No support desk, so no notification: the count is 0, and an asynchronous ask gets no answer.</summary>
		public int getNotificationCount(bool isAsync)
		{
			return 0;
		}

		public void setUserIdentifier(string userIdentifier)
		{
			this.userIdentifier = userIdentifier;
		}

		public void updateMetaData(Dictionary<string, object> metaData)
		{
			this.metaData = metaData;
		}

		public void showFAQs()
		{
			UnityEngine.Debug.Log("Helpshift: no FAQs here");
		}

		public void showConversation()
		{
			UnityEngine.Debug.Log("Helpshift: no support conversation here");
		}
	}
}

// Stands in for the Adjust SDK's Adjust (attribution and revenue analytics): keeps its config and tracked events, sends nothing.
using System.Collections.Generic;

namespace com.adjust.sdk
{
	public static class Adjust
	{
		private static AdjustConfig config;
		private static readonly List<AdjustEvent> trackedEvents = new List<AdjustEvent>();

		public static void start(AdjustConfig adjustConfig)
		{
			config = adjustConfig;
		}

		public static void trackEvent(AdjustEvent adjustEvent)
		{
			trackedEvents.Add(adjustEvent);
		}
	}
}

// Stands in for the Adjust SDK's AdjustConfig and its enums (the start options); it keeps what it is given.
namespace com.adjust.sdk
{
	public enum AdjustEnvironment
	{
		Sandbox,
		Production
	}

	public enum AdjustLogLevel
	{
		Verbose,
		Info
	}

	public class AdjustConfig
	{
		private readonly string appToken;
		private readonly AdjustEnvironment environment;
		private AdjustLogLevel logLevel = AdjustLogLevel.Info;
		private bool eventBufferingEnabled;

		public AdjustConfig(string appToken, AdjustEnvironment environment)
		{
			this.appToken = appToken;
			this.environment = environment;
		}

		public void setLogLevel(AdjustLogLevel logLevel)
		{
			this.logLevel = logLevel;
		}

		public void setEventBufferingEnabled(bool eventBufferingEnabled)
		{
			this.eventBufferingEnabled = eventBufferingEnabled;
		}
	}
}

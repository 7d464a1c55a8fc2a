// Stands in for Fyber's SDK entry point (Fyber.With(appId)...Start()); it only keeps what it is given.
namespace FyberPlugin
{
	public class Fyber
	{
		private readonly string appId;
		private string securityToken;

		private Fyber(string appId)
		{
			this.appId = appId;
		}

		public static Fyber With(string appId)
		{
			return new Fyber(appId);
		}

		public Fyber WithSecurityToken(string securityToken)
		{
			this.securityToken = securityToken;
			return this;
		}

		public Settings Start()
		{
			return new Settings();
		}
	}
}

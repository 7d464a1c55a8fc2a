// Stands in for Fyber's Settings (the SDK options returned by Fyber.Start()); it keeps the option it is given.
namespace FyberPlugin
{
	public class Settings
	{
		private bool notifyUserOnCompletion = true;

		internal Settings()
		{
		}

		public Settings NotifyUserOnCompletion(bool notifyUserOnCompletion)
		{
			this.notifyUserOnCompletion = notifyUserOnCompletion;
			return this;
		}
	}
}

// Stands in for Fyber's RequestError (why an ad request failed).
namespace FyberPlugin
{
	public class RequestError
	{
		public string Description { get; private set; }
	}
}

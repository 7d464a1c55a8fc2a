// Stands in for Fyber's VirtualCurrencyErrorResponse (why a currency request failed).
namespace FyberPlugin
{
	public class VirtualCurrencyErrorResponse
	{
		internal VirtualCurrencyErrorResponse(string type, string code, string message)
		{
			Type = type;
			Code = code;
			Message = message;
		}

		public string Type { get; private set; }
		public string Code { get; private set; }
		public string Message { get; private set; }
	}
}

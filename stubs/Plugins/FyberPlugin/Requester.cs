// Stands in for Fyber's fluent ad requesters' common part: keeps the parameters, and each request answers that nothing is available.
using System.Collections.Generic;

namespace FyberPlugin
{
	public abstract class Requester<T> where T : Requester<T>
	{
		private readonly Dictionary<string, string> parameters = new Dictionary<string, string>();

		public T AddParameter(string key, string value)
		{
			parameters[key] = value;
			return (T)this;
		}

		public abstract void Request();
	}
}

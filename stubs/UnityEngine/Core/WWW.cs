// Stand-in for Unity's WWW: an HTTP request over HttpClient, done in the background.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	// isDone turns true at the start of the frame after the response arrived; the frame loop waits for outstanding
	// responses, so runs repeat.
	public class WWW : YieldInstruction, IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		static readonly List<WWW> s_InFlight = new List<WWW>();

		readonly string m_Url;
		readonly Task m_Task;
		bool m_Done;
		string m_Error;
		byte[] m_Bytes = new byte[0];
		AssetBundle m_AssetBundle;
		bool m_BundleRead;
		Hash128 m_CacheHash;
		bool m_Cache;

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
		{
		}

		WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_Url = url;
			HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
			if (postData != null)
			{
				request.Content = new ByteArrayContent(postData);
				if (headers != null)
					foreach (KeyValuePair<string, string> h in headers)
						request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
			}
			m_Task = Send(request);
			lock (s_InFlight)
				s_InFlight.Add(this);
		}

		async Task Send(HttpRequestMessage request)
		{
			try
			{
				using (HttpResponseMessage response = await s_Client.SendAsync(request).ConfigureAwait(false))
				{
					m_Bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if ((int)response.StatusCode >= 400)
						m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				m_Error = e is TaskCanceledException ? "Request timeout" : e.GetBaseException().Message;
			}
		}

		public bool isDone { get { return m_Done; } }
		public string error { get { return m_Done ? m_Error : null; } }
		public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }
		public string text { get { return m_Done ? Encoding.UTF8.GetString(m_Bytes) : ""; } }

		public AssetBundle assetBundle
		{
			get
			{
				if (!m_Done || m_Error != null)
					return null;
				if (!m_BundleRead)
				{
					m_BundleRead = true;
					m_AssetBundle = AssetBundle.Read(m_Bytes);
				}
				return m_AssetBundle;
			}
		}

		internal override bool KeepWaiting(float yieldedAt, int yieldedFrame) { return !m_Done; }

		/// <summary>
		/// Does nothing here; Unity's Dispose stops the request and frees it.
		/// </summary>
		public void Dispose()
		{
		}

		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash)
		{
			// Always downloads, even when the hash is already cached, unlike Unity, which loads a
			// cached bundle without the network.
			WWW www = new WWW(url);
			www.m_Cache = true;
			www.m_CacheHash = hash;
			return www;
		}

		public static string EscapeURL(string s, Encoding e)
		{
			// The encoding argument is ignored and UTF-8 is always used, unlike Unity, which
			// escapes in the given encoding.
			return WebUtility.UrlEncode(s);
		}

		public static string UnEscapeURL(string s, Encoding e)
		{
			return WebUtility.UrlDecode(s);
		}

		// Waits (real time, bounded) for the responses still travelling, then marks the arrived ones done.
		internal static void CompleteArrived()
		{
			WWW[] inFlight;
			lock (s_InFlight)
				inFlight = s_InFlight.ToArray();
			if (inFlight.Length == 0)
				return;
			Task.WaitAll(Array.ConvertAll(inFlight, w => w.m_Task), TimeSpan.FromSeconds(35));
			foreach (WWW w in inFlight)
				if (w.m_Task.IsCompleted)
				{
					lock (s_InFlight)
						s_InFlight.Remove(w);
					w.m_Done = true;
					if (w.m_Cache && w.m_Error == null)
						Caching.Add(w.m_Url, w.m_CacheHash);
				}
		}

		internal static void Reset()
		{
			lock (s_InFlight)
				s_InFlight.Clear();
		}
	}
}

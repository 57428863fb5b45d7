// Stand-in for the Unity engine's WWW (UnityEngine): GET, or POST, over System.Net.Http. The answer is
// taken in at the start of the next frame (the loop waits for it), so isDone turns true then.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IPending
	{
		static readonly HttpClient s_Client = new HttpClient();

		readonly Task<HttpResponseMessage> m_Request;
		bool m_IsDone;
		byte[] m_Bytes = new byte[0];
		string m_Error;

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			string contentType = "application/x-www-form-urlencoded";
			if (headers != null)
			{
				foreach (KeyValuePair<string, string> h in headers)
				{
					if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
					else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
			}
			if (postData != null)
			{
				request.Content = new ByteArrayContent(postData);
				request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
			}
			m_Request = s_Client.SendAsync(request);
			Loop.AddPending(this);
		}

		public bool isDone { get { return m_IsDone; } }
		public string error { get { return m_Error; } }
		public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }

		void IPending.Settle(DateTime deadline)
		{
			try
			{
				TimeSpan left = deadline - DateTime.UtcNow;
				// The frame blocks until the answer arrives or the deadline passes, unlike Unity's
				// WWW, which finishes on its own time.
				if (!m_Request.Wait(left > TimeSpan.Zero ? left : TimeSpan.Zero))
				{
					m_Error = "Request timed out";
				}
				else
				{
					HttpResponseMessage response = m_Request.Result;
					m_Bytes = response.Content.ReadAsByteArrayAsync().Result;
					if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				m_Error = (e.InnerException ?? e).Message;
			}
			m_IsDone = true;
		}
	}
}

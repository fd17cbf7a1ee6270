// Stands in for part of Unity's UnityEngine: WWW (real HTTP GET/POST through HttpClient; file:// URLs read the file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		static HttpClient s_Client;
		readonly string m_Url;
		Task<Result> m_Task;
		Result m_Result;

		class Result
		{
			public byte[] bytes = new byte[0];
			public string error;
		}

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_Url = url;
			if (s_Client == null) { s_Client = new HttpClient(); s_Client.Timeout = TimeSpan.FromSeconds(30); }
			m_Task = Fetch(url, postData, headers);
		}

		static async Task<Result> Fetch(string url, byte[] postData, Dictionary<string, string> headers)
		{
			Result r = new Result();
			try {
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) {
					r.bytes = File.ReadAllBytes(new Uri(url).LocalPath);
					return r;
				}
				HttpRequestMessage req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
				if (postData != null) {
					req.Content = new ByteArrayContent(postData);
					req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				if (headers != null)
					foreach (KeyValuePair<string, string> h in headers) {
						if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase) && req.Content != null) {
							req.Content.Headers.Remove("Content-Type");
							req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						} else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				using (HttpResponseMessage resp = await s_Client.SendAsync(req).ConfigureAwait(false)) {
					r.bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!resp.IsSuccessStatusCode) r.error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
			} catch (Exception e) {
				r.error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			return r;
		}

		Result Done { get { if (m_Result == null && m_Task.IsCompleted) m_Result = m_Task.Result; return m_Result; } }

		public string url { get { return m_Url; } }
		public bool isDone { get { return m_Task.IsCompleted; } }
		/// <summary>
		/// Only 0 or 1 here, with no progress while the request runs, unlike Unity's WWW, which
		/// reports the part downloaded so far.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { Result r = Done; return r != null ? r.error : null; } }
		public byte[] bytes { get { Result r = Done; return r != null ? r.bytes : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public int size { get { return bytes.Length; } }
		public Texture2D texture { get { Texture2D t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
		/// <summary>
		/// Does nothing in this stub: the request runs on and its result stays readable, whereas
		/// Unity's Dispose aborts a download still in progress.
		/// </summary>
		public void Dispose() { }

		public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
		public static string EscapeURL(string s, Encoding e)
		{
			if (s == null) return null;
			StringBuilder sb = new StringBuilder();
			foreach (byte b in e.GetBytes(s)) {
				char c = (char)b;
				if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*') sb.Append(c);
				else if (c == ' ') sb.Append('+');
				else sb.Append('%').Append(((int)b).ToString("x2"));
			}
			return sb.ToString();
		}
		public static string UnEscapeURL(string s) { return s == null ? null : Uri.UnescapeDataString(s.Replace('+', ' ')); }
		/// <summary>
		/// The encoding argument is ignored and %-escapes are always decoded as UTF-8, while
		/// Unity's overload decodes with the encoding given.
		/// </summary>
		public static string UnEscapeURL(string s, Encoding e) { return UnEscapeURL(s); }
	}
}

// Stands in for UnityEngine.WWW: a real HTTP request, sent to the GAME_SERVER setting (its scheme, host and port
// replace the URL's; with no setting the request fails at once); file:// URLs and plain paths read the file.
using System;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient s_pClient = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		byte[] m_arrBytes = new byte[0];
		string m_strError;
		string m_strFile;

		public WWW(string url) : this(url, null) { }

		// The request completes here, so a coroutine yielding it resumes the next frame.
		public WWW(string url, WWWForm form)
		{
			try
			{
				if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
					Send(url, form);
				else
				{
					m_strFile = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? url.Substring(7) : url;
					m_arrBytes = File.ReadAllBytes(m_strFile);
				}
			}
			catch (Exception e)
			{
				m_strError = e.Message;
			}
		}

		void Send(string strUrl, WWWForm form)
		{
			string strServer = Environment.GetEnvironmentVariable("GAME_SERVER");
			if (string.IsNullOrEmpty(strServer))
			{
				m_strError = "Couldn't resolve host: no GAME_SERVER setting";
				return;
			}
			string strTarget = strServer.TrimEnd('/') + new Uri(strUrl).PathAndQuery;
			HttpRequestMessage req = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, strTarget);
			if (form != null)
				req.Content = new FormUrlEncodedContent(form.m_lstFields);
			using (HttpResponseMessage res = s_pClient.Send(req))
			{
				using (MemoryStream ms = new MemoryStream())
				{
					res.Content.ReadAsStream().CopyTo(ms);
					m_arrBytes = ms.ToArray();
				}
				if (!res.IsSuccessStatusCode)
					m_strError = (int)res.StatusCode + " " + res.ReasonPhrase;
			}
		}

		public static string EscapeURL(string s, Encoding e) { return System.Web.HttpUtility.UrlEncode(s, e); }

		/// <summary>
		/// The version is ignored and nothing is cached, unlike Unity, which keeps downloaded
		/// bundles by version.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		public AssetBundle assetBundle { get { return m_strFile != null && m_strError == null ? AssetBundle.CreateFromFile(m_strFile) : null; } }

		public byte[] bytes { get { return m_arrBytes; } }

		public string error { get { return m_strError; } }

		/// <summary>
		/// Always true here, as the constructor finishes the request; in Unity the download runs in
		/// the background and this stays false until it ends.
		/// </summary>
		public bool isDone { get { return true; } }

		public float progress { get { return 1f; } }

		public string text
		{
			get
			{
				string s = Encoding.UTF8.GetString(m_arrBytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}

		public Texture2D texture
		{
			get
			{
				Texture2D tex = new Texture2D(2, 2);
				tex.LoadImage(m_arrBytes);
				return tex;
			}
		}

		public void Dispose() { }
	}
}

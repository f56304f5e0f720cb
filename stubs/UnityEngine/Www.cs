// Stand-in for Unity's WWW (not Unity's code): fetches http(s) and file URLs for real on a task; the proxy is read from HttpClient.DefaultProxy (HTTP_PROXY) at each request.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		sealed class DefaultProxy : IWebProxy
		{
			public ICredentials Credentials { get; set; }
			public Uri GetProxy(Uri u) => HttpClient.DefaultProxy.GetProxy(u);
			public bool IsBypassed(Uri u) => HttpClient.DefaultProxy.IsBypassed(u);
		}
		static readonly HttpClient s_http = new HttpClient(new HttpClientHandler { Proxy = new DefaultProxy(), UseProxy = true });

		readonly Task m_task;
		byte[] m_bytes = new byte[0];
		string m_error;

		public WWW(string url)
		{
			m_task = Task.Run(async () =>
			{
				try
				{
					var uri = new Uri(url);
					if (uri.IsFile) { m_bytes = File.ReadAllBytes(uri.LocalPath); return; }
					using var r = await s_http.GetAsync(uri);
					m_bytes = await r.Content.ReadAsByteArrayAsync();
					if (!r.IsSuccessStatusCode) m_error = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
				catch (Exception e) { m_error = e.Message; }
			});
		}

		public bool isDone => m_task.IsCompleted;
		public string error => isDone ? m_error : null;
		public byte[] bytes => isDone ? m_bytes : new byte[0];
		public string text => Encoding.UTF8.GetString(bytes);
		public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
		public void Dispose() { m_bytes = new byte[0]; }
	}
}

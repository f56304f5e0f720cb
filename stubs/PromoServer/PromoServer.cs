// Stand-in for the studio's promotion server dev.studio.example (not its code): serves the files of www/ on loopback, as the HTTP proxy for that host.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Stubs
{
	public class PromoServer
	{
		TcpListener m_listener;
		public string Root = Path.Combine(AppContext.BaseDirectory, "PromoServer", "www");
		public string Url { get; private set; }
		public WebProxy Proxy { get { return new WebProxy(Url); } }

		public void Start()
		{
			var listener = m_listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
			new Thread(() => Serve(listener)) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			if (m_listener != null) m_listener.Stop();
			m_listener = null;
		}

		// one request per connection; a proxy request names the absolute URI: its path picks the file
		void Serve(TcpListener listener)
		{
			while (true)
			{
				TcpClient client;
				try { client = listener.AcceptTcpClient(); } catch (Exception) { return; }
				using (client)
				using (NetworkStream stream = client.GetStream())
				{
					var reader = new StreamReader(stream, Encoding.ASCII);
					string[] request = (reader.ReadLine() ?? "").Split(' ');
					while (!string.IsNullOrEmpty(reader.ReadLine())) { }
					string path = request.Length > 1 ? new Uri(new Uri("http://dev.studio.example/"), request[1]).AbsolutePath : "/";
					string file = Path.Combine(Root, Uri.UnescapeDataString(path).TrimStart('/'));
					byte[] body = File.Exists(file) ? File.ReadAllBytes(file) : new byte[0];
					string head = (File.Exists(file) ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found") + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
					stream.Write(Encoding.ASCII.GetBytes(head));
					stream.Write(body);
				}
			}
		}
	}
}

// Stands in for the game's web server (settings file, purchase-check pages, geocoding) and patch server (listing, bundles): static files over HTTP on loopback.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ServerStandIn
{
	public class HttpServer
	{
		readonly HttpListener m_Listener = new HttpListener();
		readonly string m_Root;
		readonly bool m_Web;
		readonly ServerHost m_Host;
		public readonly int Port;
		public readonly string Name;

		public HttpServer(ServerHost host, string name, int port, string root, bool web)
		{
			m_Host = host;
			m_Root = Path.TrimEndingDirectorySeparator(Path.GetFullPath(root));
			m_Web = web;
			Port = port == 0 ? FreePort() : port;
			Name = name;
			m_Listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
			m_Listener.Start();
			Thread t = new Thread(Loop) { IsBackground = true, Name = name };
			t.Start();
		}

		public void Stop()
		{
			m_Listener.Close();
		}

		static int FreePort()
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		void Loop()
		{
			while (true)
			{
				HttpListenerContext ctx;
				try
				{
					ctx = m_Listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				ThreadPool.QueueUserWorkItem(delegate { Serve(ctx); });
			}
		}

		void Serve(HttpListenerContext ctx)
		{
			HttpListenerRequest req = ctx.Request;
			string path = Uri.UnescapeDataString(req.Url.AbsolutePath);
			int status = 200;
			byte[] answer;
			string type = "text/plain; charset=utf-8";
			if (m_Web && path == "/maps/api/geocode/xml")
			{
				answer = Encoding.UTF8.GetBytes(Geocoder.Answer(req.QueryString["latlng"]));
				type = "application/xml; charset=utf-8";
			}
			else if (m_Web && path.StartsWith("/checkpurchase/", StringComparison.Ordinal))
			{
				// No store ever confirms a payment here: every check is answered unpaid.
				answer = Encoding.UTF8.GetBytes("unpaid: no payment record");
			}
			else
			{
				string file = Path.GetFullPath(Path.Combine(m_Root, path.TrimStart('/')));
				if (file.StartsWith(m_Root + Path.DirectorySeparatorChar, StringComparison.Ordinal) && File.Exists(file))
				{
					answer = File.ReadAllBytes(file);
					type = file.EndsWith(".xml", StringComparison.OrdinalIgnoreCase) ? "application/xml" : "application/octet-stream";
				}
				else
				{
					status = 404;
					answer = Encoding.UTF8.GetBytes("not found: " + path);
				}
			}
			m_Host.Log(Name + " " + req.HttpMethod + " " + req.Url.PathAndQuery + (req.ContentLength64 > 0 ? " body " + req.ContentLength64 + " bytes" : string.Empty) + " -> " + status);
			try
			{
				ctx.Response.StatusCode = status;
				ctx.Response.ContentType = type;
				ctx.Response.ContentLength64 = answer.Length;
				ctx.Response.OutputStream.Write(answer, 0, answer.Length);
				ctx.Response.Close();
			}
			catch (Exception e)
			{
				m_Host.Log("http answer failed: " + e.Message);
			}
		}
	}
}

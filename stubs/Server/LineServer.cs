// Stands in for the servers' TCP transport: one JSON object a line, each with its "PKID", on loopback.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
	public class LineClient
	{
		readonly TcpClient m_Tcp;
		readonly StreamWriter m_Writer;
		readonly LineServer m_Server;
		public readonly int Id;
		public string AccountName;

		public LineClient(LineServer server, TcpClient tcp, int id)
		{
			m_Server = server;
			m_Tcp = tcp;
			Id = id;
			m_Writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { NewLine = "\n", AutoFlush = true };
		}

		public void Send(object packet)
		{
			string line = JsonConvert.SerializeObject(packet, Formatting.None);
			m_Server.Host.Log(m_Server.Name + " -> #" + Id + " " + line);
			try
			{
				lock (m_Writer)
				{
					m_Writer.WriteLine(line);
				}
			}
			catch (Exception e)
			{
				m_Server.Host.Log(m_Server.Name + " #" + Id + " send failed: " + e.Message);
			}
		}

		public void Close()
		{
			m_Tcp.Close();
		}

		internal void Run()
		{
			try
			{
				using (StreamReader reader = new StreamReader(m_Tcp.GetStream(), Encoding.UTF8))
				{
					string line;
					while ((line = reader.ReadLine()) != null)
					{
						if (line.Trim().Length == 0)
						{
							continue;
						}
						m_Server.Host.Log(m_Server.Name + " <- #" + Id + " " + line);
						JObject packet;
						try
						{
							packet = JObject.Parse(line);
						}
						catch (JsonException e)
						{
							m_Server.Host.Log(m_Server.Name + " #" + Id + " bad line: " + e.Message);
							continue;
						}
						m_Server.Dispatch(this, packet);
					}
				}
			}
			catch (Exception e)
			{
				m_Server.Host.Log(m_Server.Name + " #" + Id + " " + e.Message);
			}
			m_Server.Drop(this);
		}
	}

	public abstract class LineServer
	{
		readonly TcpListener m_Listener;
		readonly List<LineClient> m_Clients = new List<LineClient>();
		readonly Dictionary<int, Action<LineClient, JObject>> m_Handlers = new Dictionary<int, Action<LineClient, JObject>>();
		int m_NextId;
		public readonly ServerHost Host;
		public readonly string Name;
		public readonly int Port;

		protected LineServer(ServerHost host, string name, int port)
		{
			Host = host;
			Name = name;
			m_Listener = new TcpListener(IPAddress.Loopback, port);
			m_Listener.Start();
			Port = ((IPEndPoint)m_Listener.LocalEndpoint).Port;
		}

		protected void On(int pkid, Action<LineClient, JObject> handler)
		{
			m_Handlers[pkid] = handler;
		}

		// Starts accepting clients; a subclass calls it once its handlers are registered.
		protected void Listen()
		{
			Thread t = new Thread(Accept) { IsBackground = true, Name = Name };
			t.Start();
		}

		LineClient[] Clients
		{
			get { lock (m_Clients) { return m_Clients.ToArray(); } }
		}

		public void SendAll(object packet)
		{
			foreach (LineClient c in Clients)
			{
				c.Send(packet);
			}
		}

		public void Stop()
		{
			m_Listener.Stop();
			foreach (LineClient c in Clients)
			{
				c.Close();
			}
		}

		void Accept()
		{
			while (true)
			{
				TcpClient tcp;
				try
				{
					tcp = m_Listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}
				LineClient client = new LineClient(this, tcp, Interlocked.Increment(ref m_NextId));
				lock (m_Clients)
				{
					m_Clients.Add(client);
				}
				Host.Log(Name + " #" + client.Id + " connected from " + tcp.Client.RemoteEndPoint);
				Thread t = new Thread(client.Run) { IsBackground = true, Name = Name + "#" + client.Id };
				t.Start();
			}
		}

		internal void Dispatch(LineClient client, JObject packet)
		{
			int pkid = packet.Value<int?>("PKID") ?? -1;
			Action<LineClient, JObject> handler;
			if (!m_Handlers.TryGetValue(pkid, out handler))
			{
				Host.Log(Name + " #" + client.Id + " no handler for PKID " + pkid + ", ignored");
				return;
			}
			try
			{
				handler(client, packet);
			}
			catch (Exception e)
			{
				Host.Log(Name + " #" + client.Id + " PKID " + pkid + " failed: " + e.Message);
			}
		}

		internal void Drop(LineClient client)
		{
			lock (m_Clients)
			{
				m_Clients.Remove(client);
			}
			client.Close();
			Host.Log(Name + " #" + client.Id + " disconnected");
		}
	}
}

/*
 * Connect closes any earlier socket, opens a blocking TCP connection and starts a background
 * reader thread bound to that one socket. Send serializes, writes and flushes on the caller's own
 * thread. m_Connected is volatile because the reader thread clears it when its stream ends or
 * fails while the main thread reads it.
 */
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

/// <summary>
/// One TCP connection to a server: one JSON object a line each way. A background thread puts the
/// received lines into the queue the service reads on the main thread.
/// </summary>
public class ServerClient
{
	private readonly ConcurrentQueue<string> m_Received;
	private TcpClient m_Client;
	private StreamWriter m_Writer;
	private volatile bool m_Connected;
	private string m_IP = string.Empty;

	public ServerClient( ConcurrentQueue<string> received )
	{
		m_Received = received;
	}

	public bool IsConnected()
	{
		return m_Connected;
	}

	public string GetGameServerIP()
	{
		return m_IP;
	}

	public bool Connect( string ip, int port )
	{
		// Closing first means an instance never holds two sockets; the old reader thread then ends
		// when its stream closes.
		Close();
		m_IP = ip;
		try
		{
			m_Client = new TcpClient();
			m_Client.Connect(ip, port);
		}
		catch (SocketException e)
		{
			UnityEngine.Debug.LogWarning("Connect " + ip + ":" + port + " failed: " + e.Message);
			m_Client = null;
			return false;
		}
		NetworkStream stream = m_Client.GetStream();
		// UTF-8 without a byte-order mark and a bare \n line end, so each packet goes out as
		// exactly one JSON line.
		m_Writer = new StreamWriter(stream, new UTF8Encoding(false));
		m_Writer.NewLine = "\n";
		m_Connected = true;
		StreamReader reader = new StreamReader(stream, Encoding.UTF8);
		TcpClient client = m_Client;
		Thread thread = new Thread(() => Read(client, reader));
		thread.IsBackground = true;
		thread.Start();
		return true;
	}

	private void Read( TcpClient client, StreamReader reader )
	{
		try
		{
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				if (line.Length > 0)
				{
					m_Received.Enqueue(line);
				}
			}
		}
		catch (IOException)
		{
		}
		catch (System.ObjectDisposedException)
		{
		}
		// Only the reader of the current socket may clear the flag, so an old reader that ends
		// after a reconnect leaves the new connection marked connected.
		if (m_Client == client)
		{
			m_Connected = false;
		}
	}

	public void Send( object packet )
	{
		if (!m_Connected)
		{
			UnityEngine.Debug.LogWarning("Not connected to " + m_IP + ", packet dropped: " + packet.GetType().Name);
			return;
		}
		m_Writer.WriteLine(JsonConvert.SerializeObject(packet));
		m_Writer.Flush();
	}

	public void Close()
	{
		m_Connected = false;
		if (m_Client != null)
		{
			m_Client.Close();
			m_Client = null;
		}
	}
}

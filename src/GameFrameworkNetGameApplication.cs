using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GameFramework
{
    /// <summary>
    /// A GameApplication that handles server packets: each PKID has the class its JSON is read into
    /// and the handler that gets it, on the main thread.
    /// </summary>
    public class NetGameApplication : GameApplication
    {
        class ServerListener
        {
            public Type m_Type;
            public Action<object> m_Handler;
        }

        Dictionary<int, ServerListener> m_ServerListeners = new Dictionary<int, ServerListener>();

        public void RegisterServerListener(PacketID id, Type type, Action<object> handler)
        {
            ServerListener listener = new ServerListener();
            listener.m_Type = type;
            listener.m_Handler = handler;
            m_ServerListeners[(int)id] = listener;
        }

        public void DispatchPacket(string json)
        {
            JObject packet = JObject.Parse(json);
            int pkid = packet.Value<int>("PKID");
            ServerListener listener;
            if (!m_ServerListeners.TryGetValue(pkid, out listener))
            {
                Debug.LogWarning("No listener for packet " + pkid + ": " + json);
                return;
            }
            listener.m_Handler(packet.ToObject(listener.m_Type));
        }
    }
}

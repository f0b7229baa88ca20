using System;
using System.Collections.Generic;

namespace GameFramework
{
    /// <summary>
    /// Listeners by message ID; a message sent with SendAsynMessage reaches them at the next Update.
    /// </summary>
    public class MessageService
    {
        Dictionary<ENUM_MessageID, List<Action<Message>>> m_Listeners = new Dictionary<ENUM_MessageID, List<Action<Message>>>();
        List<Message> m_Pending = new List<Message>();

        public void RegisterListener(ENUM_MessageID emMessageID, Action<Message> handler)
        {
            if (!m_Listeners.ContainsKey(emMessageID))
            {
                m_Listeners.Add(emMessageID, new List<Action<Message>>());
            }
            m_Listeners[emMessageID].Add(handler);
        }

        public void SendAsynMessage(Message message)
        {
            m_Pending.Add(message);
        }

        // Messages sent while these are delivered wait for the next Update.
        public void Update()
        {
            List<Message> messages = m_Pending;
            m_Pending = new List<Message>();
            foreach (Message message in messages)
            {
                List<Action<Message>> handlers;
                if (m_Listeners.TryGetValue(message.m_MessageID, out handlers))
                {
                    foreach (Action<Message> handler in handlers.ToArray())
                    {
                        handler(message);
                    }
                }
            }
        }
    }
}

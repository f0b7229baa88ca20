namespace GameFramework
{
    /// <summary>
    /// A message for MessageService: its ID and who sent it.
    /// </summary>
    public class Message
    {
        public ENUM_MessageID m_MessageID { get; private set; }
        public object m_Sender { get; private set; }

        public Message(ENUM_MessageID emMessageID, object sender)
        {
            m_MessageID = emMessageID;
            m_Sender = sender;
        }
    }
}

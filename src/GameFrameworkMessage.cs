namespace GameFramework
{
    /// <summary>
    /// A message for MessageService, by its ID.
    /// </summary>
    public class Message
    {
        public ENUM_MessageID m_MessageID { get; private set; }

        public Message(ENUM_MessageID emMessageID, object sender)
        {
            m_MessageID = emMessageID;
        }
    }
}

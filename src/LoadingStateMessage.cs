/*
 * Message type that LoadingState posts to request the switch to the next state.
 */
using GameFramework;
public class LoadingStateMessage : GameFramework.Message
{
    public static string CHANGE_STATE = "LoadingStateMessageChangeState";
	
    public LoadingStateMessage(ENUM_MessageID emMessageID , object sender):base(emMessageID , sender)
    {
    }	
}

// The map's owner of its walking agents; the agents keep a reference to it.
public class AgentManager
{
}

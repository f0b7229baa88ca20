// The map's agent manager; each agent keeps a reference to it (MapManager.AgentManager).
public class AgentManager
{
}

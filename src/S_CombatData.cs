// The combat being fought or replayed.
public class S_CombatData
{
    public int combatDBID;
    public int defRoleDBID;
    public ENUM_CombatState state;
}

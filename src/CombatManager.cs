using UnityEngine;

public class CombatManager
{
    // The opening battle is a recorded combat that every new player watches.
    private const int OPENNING_BATTLE_COMBAT_DBID = 0;
    private const int OPENNING_BATTLE_DEF_ROLE_DBID = 0;

    public bool m_IsGodPowerCasting;
    public bool m_IsTacticalCasting;

    private S_CombatData m_CombatData;
    private bool m_IsReplayMode;

    public bool IsReplayMode
    {
        get { return m_IsReplayMode; }
    }

    public S_CombatData GetCombatData()
    {
        return m_CombatData;
    }

    public bool IsGodPowerCasting()
    {
        return m_IsGodPowerCasting;
    }

    public bool IsTacticalCasting()
    {
        return m_IsTacticalCasting;
    }

    public void LoadOpenningBattleData()
    {
        LoadCombat(OPENNING_BATTLE_COMBAT_DBID, OPENNING_BATTLE_DEF_ROLE_DBID, ENUM_CombatState.ENUM_CombatState_OpenningBattle);
    }

    // A recorded combat the server has for replay.
    public void LoadReplayData(int combatDBID, int defRoleDBID)
    {
        LoadCombat(combatDBID, defRoleDBID, ENUM_CombatState.ENUM_CombatState_BattleConfirm);
    }

    private void LoadCombat(int combatDBID, int defRoleDBID, ENUM_CombatState state)
    {
        m_CombatData = new S_CombatData();
        m_CombatData.combatDBID = combatDBID;
        m_CombatData.defRoleDBID = defRoleDBID;
        m_CombatData.state = state;
        Debug.Log("CombatManager: combat " + combatDBID + " loaded, " + state);
    }

    // Plays the loaded combat in the fight scene; in replay mode nothing is sent to the server.
    public void Replay(bool isReplayMode)
    {
        m_IsReplayMode = isReplayMode;
        m_CombatData.state = ENUM_CombatState.ENUM_CombatState_Battling;
        Project2App.instance.ChangeStateByLoading("FightState");
    }
}

using System.Collections.Generic;

/// <summary>
/// The player's combat records; attack records keep the mood chosen after the battle.
/// </summary>
public class CombatHistoryManager
{
    public List<S_CombatHistory> m_AtkCombatHistory = new List<S_CombatHistory>();

    public void UpdateAtkCombatMood(int combatDBID, int mood)
    {
        S_CombatHistory record = m_AtkCombatHistory.Find(r => r.combatDBID == combatDBID);
        if (record != null)
        {
            record.mood = mood;
        }
    }
}

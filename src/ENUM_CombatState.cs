/// <summary>
/// Combat phases in their listed order, from the opening of a battle through confirmation and
/// battling to its end.
/// </summary>
public enum ENUM_CombatState
{
    ENUM_CombatState_OpenningBattle,
    ENUM_CombatState_BattleConfirm,
    ENUM_CombatState_Battling,
    ENUM_CombatState_End,
}

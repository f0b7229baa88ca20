/// <summary>
/// A role's game state: none (0, the default) or attacking.
/// </summary>
public enum ENUM_RoleGameState
{
    ENUM_RoleGameState_None,
    ENUM_RoleGameState_Attack,
}

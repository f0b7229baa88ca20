// Facing of a walking agent on the isometric map (screen diagonals).
public enum eDirection
{
    INVALID_DIR,
    DIR_NE,
    DIR_SE,
    DIR_SW,
    DIR_NW,
}

using UnityEngine;

// One cell of the map grid, on its own GameObject placed by MapManager.
public class Tile : MonoBehaviour
{
    public bool m_Walkable = true;

    private uint m_X;
    private uint m_Y;

    public void Init(uint x, uint y)
    {
        m_X = x;
        m_Y = y;
    }

    public uint GetX()
    {
        return m_X;
    }

    public uint GetY()
    {
        return m_Y;
    }
}

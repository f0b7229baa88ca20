using System.Collections.Generic;
using UnityEngine;

// A building standing on a square of tiles. Its door is the middle tile of its south-east side and
// its entry the walkable tile in front of the door. Working points: 0 the door, then a ring of eight
// round the building's diamond (odd: corners S, E, N, W; even: the middle of each side, facing in).
public class Building : MonoBehaviour
{
    public int m_Size = 3;

    private Tile m_DoorTile;
    private Tile m_EntryTile;

    public void Place(uint x, uint y)
    {
        MapManager map = Project2App.instance.mapManager;
        for (uint i = 0; i < m_Size; i++)
        {
            for (uint j = 0; j < m_Size; j++)
            {
                map.GetTile(x + i, y + j).m_Walkable = false;
            }
        }
        uint doorX = x + (uint)m_Size / 2;
        m_DoorTile = map.GetTile(doorX, y);
        m_EntryTile = map.GetTile(doorX, y - 1);
        transform.position = (map.GetTile(x, y).transform.position + map.GetTile(x + (uint)m_Size - 1, y + (uint)m_Size - 1).transform.position) / 2;
    }

    public Tile GetDoorTile()
    {
        return m_DoorTile;
    }

    public Tile GetEntryTile()
    {
        return m_EntryTile;
    }

    public List<Vector3> GetWorkingPath()
    {
        float w = (m_Size + 1) * MapManager.TILE_HALF_WIDTH;
        float h = (m_Size + 1) * MapManager.TILE_HALF_HEIGHT;
        Vector3 c = transform.position;
        List<Vector3> path = new List<Vector3>();
        path.Add(m_DoorTile.transform.position);
        path.Add(c + new Vector3(0, -h, 0));
        path.Add(c + new Vector3(w / 2, -h / 2, 0));
        path.Add(c + new Vector3(w, 0, 0));
        path.Add(c + new Vector3(w / 2, h / 2, 0));
        path.Add(c + new Vector3(0, h, 0));
        path.Add(c + new Vector3(-w / 2, h / 2, 0));
        path.Add(c + new Vector3(-w, 0, 0));
        path.Add(c + new Vector3(-w / 2, -h / 2, 0));
        return path;
    }
}

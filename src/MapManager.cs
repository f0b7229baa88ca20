using System.Collections.Generic;
using UnityEngine;

// The isometric tile map: a square grid of tiles, grid +x drawn towards the north-east and +y
// towards the north-west, so a step to a grid neighbour is a diagonal on screen.
public class MapManager
{
    public enum eGameMode
    {
        GAMEMODE_MAIN_CITY,
    }

    public const int MAP_SIZE = 32;
    public const float TILE_HALF_WIDTH = 64f;
    public const float TILE_HALF_HEIGHT = 32f;

    public bool m_IsDeployMode;
    public bool m_IsLockInputMenuOpen;

    private eGameMode m_GameMode = eGameMode.GAMEMODE_MAIN_CITY;
    private AgentManager m_AgentManager = new AgentManager();
    private Tile[,] m_Tiles;
    private List<S_PathNode> m_PathNodes = new List<S_PathNode>();

    private static readonly int[] m_StepX = { 1, 0, -1, 0 };
    private static readonly int[] m_StepY = { 0, 1, 0, -1 };

    public eGameMode GameMode
    {
        get { return m_GameMode; }
    }

    public AgentManager AgentManager
    {
        get { return m_AgentManager; }
    }

    public bool IsDeployMode()
    {
        return m_IsDeployMode;
    }

    public bool IsLockInputMenuOpen()
    {
        return m_IsLockInputMenuOpen;
    }

    // Builds the tile objects under a "Map" root.
    public void CreateMap()
    {
        GameObject root = new GameObject("Map");
        m_Tiles = new Tile[MAP_SIZE, MAP_SIZE];
        for (uint x = 0; x < MAP_SIZE; x++)
        {
            for (uint y = 0; y < MAP_SIZE; y++)
            {
                GameObject go = new GameObject("Tile_" + x + "_" + y);
                go.transform.parent = root.transform;
                go.transform.localPosition = new Vector3(((float)x - y) * TILE_HALF_WIDTH, ((float)x + y) * TILE_HALF_HEIGHT, 0);
                Tile tile = go.AddComponent<Tile>();
                tile.Init(x, y);
                m_Tiles[x, y] = tile;
            }
        }
    }

    public Tile GetTile(uint x, uint y)
    {
        if (m_Tiles == null || x >= MAP_SIZE || y >= MAP_SIZE)
        {
            return null;
        }
        return m_Tiles[x, y];
    }

    // A* over the four grid neighbours, one cost a step. The path, start and end included, is kept
    // for GetPathNodes; it is empty when the end cannot be reached. walkableOnly keeps the search
    // off tiles that are not walkable.
    public bool AStarFindPath(int startX, int startY, int endX, int endY, bool walkableOnly)
    {
        m_PathNodes.Clear();
        Tile start = GetTile((uint)startX, (uint)startY);
        Tile end = GetTile((uint)endX, (uint)endY);
        if (start == null || end == null)
        {
            return false;
        }

        int[,] cost = new int[MAP_SIZE, MAP_SIZE];
        int[,] from = new int[MAP_SIZE, MAP_SIZE];
        bool[,] closed = new bool[MAP_SIZE, MAP_SIZE];
        for (int x = 0; x < MAP_SIZE; x++)
        {
            for (int y = 0; y < MAP_SIZE; y++)
            {
                cost[x, y] = int.MaxValue;
                from[x, y] = -1;
            }
        }

        List<int> open = new List<int>();
        cost[startX, startY] = 0;
        open.Add(startX * MAP_SIZE + startY);
        while (open.Count > 0)
        {
            int best = 0;
            int bestScore = int.MaxValue;
            for (int i = 0; i < open.Count; i++)
            {
                int ox = open[i] / MAP_SIZE;
                int oy = open[i] % MAP_SIZE;
                int score = cost[ox, oy] + Mathf.Abs(endX - ox) + Mathf.Abs(endY - oy);
                if (score < bestScore)
                {
                    bestScore = score;
                    best = i;
                }
            }
            int cx = open[best] / MAP_SIZE;
            int cy = open[best] % MAP_SIZE;
            open.RemoveAt(best);
            if (cx == endX && cy == endY)
            {
                for (int node = cx * MAP_SIZE + cy; node != -1; node = from[node / MAP_SIZE, node % MAP_SIZE])
                {
                    S_PathNode pathNode = new S_PathNode();
                    pathNode.x = node / MAP_SIZE;
                    pathNode.y = node % MAP_SIZE;
                    pathNode.dir = eDirection.INVALID_DIR;
                    m_PathNodes.Insert(0, pathNode);
                }
                return true;
            }
            closed[cx, cy] = true;
            for (int d = 0; d < 4; d++)
            {
                int nx = cx + m_StepX[d];
                int ny = cy + m_StepY[d];
                if (nx < 0 || ny < 0 || nx >= MAP_SIZE || ny >= MAP_SIZE || closed[nx, ny])
                {
                    continue;
                }
                if (walkableOnly && !m_Tiles[nx, ny].m_Walkable)
                {
                    continue;
                }
                if (cost[cx, cy] + 1 < cost[nx, ny])
                {
                    if (cost[nx, ny] == int.MaxValue)
                    {
                        open.Add(nx * MAP_SIZE + ny);
                    }
                    cost[nx, ny] = cost[cx, cy] + 1;
                    from[nx, ny] = cx * MAP_SIZE + cy;
                }
            }
        }
        return false;
    }

    // Each node of the found path faces the next one; the last faces nowhere.
    public void CalcuDirection()
    {
        for (int i = 0; i < m_PathNodes.Count - 1; i++)
        {
            S_PathNode node = m_PathNodes[i];
            node.dir = Vector2toDirection(new Vector2(m_PathNodes[i + 1].x - node.x, m_PathNodes[i + 1].y - node.y));
            m_PathNodes[i] = node;
        }
    }

    public List<S_PathNode> GetPathNodes()
    {
        return m_PathNodes;
    }

    // A grid vector to the screen diagonal of its longer axis; a zero or an even diagonal has none.
    public eDirection Vector2toDirection(Vector2 vec)
    {
        if (Mathf.Abs(vec.x) > Mathf.Abs(vec.y))
        {
            return vec.x > 0 ? eDirection.DIR_NE : eDirection.DIR_SW;
        }
        if (Mathf.Abs(vec.y) > Mathf.Abs(vec.x))
        {
            return vec.y > 0 ? eDirection.DIR_NW : eDirection.DIR_SE;
        }
        return eDirection.INVALID_DIR;
    }
}

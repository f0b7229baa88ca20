/*
 * Moves a sprite agent over the tile map and animates it working at a building. A Goto overload
 * fills m_PathNodes through FindAndGetPath, adds building door tiles, places the agent at the
 * start and schedules BeginMove by name. BeginMove and Step then chain iTween moves one tile at a
 * time, each tween calling Step when it finishes, until the last node calls the subclass's
 * ReachDestination. StartWorking and WorkingStep1 instead walk a building's working path with
 * DOTween, moving between the even points 2, 4, 6 and 8 of a ring numbered 1 to 8, and
 * WorkingStep2 plays a random working animation. Init must run first, because the other methods
 * use the components, managers and path list it sets up.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

// <summary>
// Path node structure
// </summary>
public struct S_PathNode
{
    public int x; // Tile index X
    public int y; // Tile index Y
    /// <summary>
    /// Step reads the dir of the node just reached to choose the walk animation for the next leg;
    /// door nodes added at the end of a path carry INVALID_DIR.
    /// </summary>
    public eDirection dir; // Next move direction
}

/// <summary>
/// Subclasses supply ReachDestination, which Step calls at the end of a walk. They must also fill
/// m_WorkingAnimationNames before WorkingStep2 runs.
/// </summary>
public abstract class Agent : MonoBehaviour {    

    /// <summary>
    /// Units per second passed to iTween's speed option while m_Running is set; WALK_SPEED is used
    /// otherwise.
    /// </summary>
    protected const float RUN_SPEED = 120f;
    /// <summary>
    /// Exclusive upper bound for Random.Range(1, WORKING_NODE_COUNT), which gives 1 to 4; doubled,
    /// this picks working point 2, 4, 6 or 8.
    /// </summary>
    protected const int WORKING_NODE_COUNT = 5;
    /// <summary>
    /// Not a constant, because Init sets a separate value for each agent.
    /// </summary>
    protected float WALK_SPEED;

    protected int m_GUID; // Unique GUID
    protected MapManager m_MapManager;
    protected AgentManager m_AgentManager;

    protected MeshRenderer m_MeshRenderer;
    protected tk2dSprite m_Sprite;
    protected tk2dSpriteAnimator m_Animator;

    /// <summary>
    /// Step sets this to the tile of each node it reaches, and Goto(Building, ...) uses it as the
    /// start of a new path; StartWorking and Reset clear it.
    /// </summary>
    protected Tile m_LocatedTile; // The tile contains this agent

    // Pathfinding nodes list
    protected List<S_PathNode> m_PathNodes;

    // Current node  index
    protected int m_PathNodeIndex;

    protected Building m_WorkingBuilding;
    /// <summary>
    /// Points from the building's GetWorkingPath. Index 0 is the start and indices 1 to 8 form the
    /// ring walked while working, so at least nine points are needed.
    /// </summary>
    protected List<Vector3> m_WorkingPaths;
    /// <summary>
    /// Ring index the agent stands at or is heading to; it is even (2, 4, 6 or 8) after
    /// StartWorking or WorkingStep1.
    /// </summary>
    protected int m_WorkingNode;
    /// <summary>
    /// Ring indices the current working walk visits, in order; the point it starts from is not
    /// included.
    /// </summary>
    protected List<int> m_WorkingPathsNodeList = new List<int>();
    /// <summary>
    /// Position in m_WorkingPathsNodeList of the leg now being walked; WorkingMovingStep moves it
    /// forward as each leg ends.
    /// </summary>
    protected int m_WorkingPathNodeIdex;
    /// <summary>
    /// The OnKill callback sets this to null, so a non-null value means a working walk is still
    /// alive.
    /// </summary>
    protected Sequence m_WorkingSequence;

    protected String[] m_WorkingAnimationNames;

    protected Vector2 m_LastNodePos = new Vector2();

    /// <summary>
    /// When set, the next Step ends the walk at the tile just reached, as if it were the last node,
    /// and then clears the flag.
    /// </summary>
    protected bool m_ForceReachDestination = false;

    protected bool m_Running;

    /// <summary>
    /// True from BeginMove until Step ends the walk. Goto(Building, ...) uses it to know that
    /// m_PathNodeIndex names the tile the agent is heading for.
    /// </summary>
    protected bool m_Moving = false;

    // Define getter and setter methods

    public int GUID {
        get { return m_GUID; }
    }

	public Building WorkingBuilding {
		get { return this.m_WorkingBuilding; }
		set { this.m_WorkingBuilding = value; }
	}

    public MeshRenderer Renderer {
        get { return m_MeshRenderer; }
    }

    public List<Vector3> WorkingPaths {
        get {
            return m_WorkingPaths;
        }
    }

    /// <summary>
    /// Must be called once before any other member. The renderer starts disabled, so the agent
    /// stays invisible until a walk or working animation shows it.
    /// </summary>
    public virtual void Init( int guid ) {
        
        // Random.Range with ints excludes the upper bound, so the walk speed is 35 to 44. Each
        // agent keeps its own pace.
        WALK_SPEED = 40 + UnityEngine.Random.Range(-5, 5);

        // Initialize variables and objects
        m_GUID = guid;
        m_Sprite = GetComponent<tk2dSprite>();
        m_Animator = GetComponent<tk2dSpriteAnimator>();
        m_MeshRenderer = gameObject.GetComponent<MeshRenderer>();
        m_MeshRenderer.enabled = false;
        m_MapManager = Project2App.instance.mapManager;
        m_AgentManager = Project2App.instance.mapManager.AgentManager;        

        m_PathNodes = new List<S_PathNode>();
    }

    /// <summary>
    /// Cancels every pending Invoke, including a scheduled BeginMove, and stops the iTween tile
    /// walk. DOTween tweens on the transform are killed without jumping to their end, and killing
    /// the working sequence fires its OnKill.
    /// </summary>
    public virtual void Stop() {

        // Kill all tweens
        CancelInvoke();
        iTween.Stop(gameObject);

        transform.DOKill(false);
        if (m_WorkingSequence != null)
        {
            m_WorkingSequence.Kill(false);
        }
    }

    public virtual void Hide() {
        
        // Hide this agent
        m_MeshRenderer.enabled = false;
    }

    public virtual void Show() {

        // show this agent
        m_MeshRenderer.enabled = true;
    }

    /// <summary>
    /// Stops all motion and forgets the working state and the located tile. m_PathNodes,
    /// m_PathNodeIndex and m_Moving are left unchanged.
    /// </summary>
    public virtual void Reset() {

        Stop();
        m_LocatedTile = null;
        m_WorkingBuilding = null;
        m_WorkingPaths = null;
        m_WorkingNode = 0;
        m_WorkingPathsNodeList.Clear();
        m_WorkingPathNodeIdex = 0;
        m_WorkingSequence = null;
    }

    /// <summary>
    /// Step calls this after hiding the renderer and before clearing m_Moving, so a Goto started
    /// from here still sees the agent as moving.
    /// </summary>
    public abstract void ReachDestination();

    /// <summary>
    /// Builds the path, hides the agent, places it on tileA and runs BeginMove after delay seconds.
    /// Cancelling BeginMove first means only the most recent Goto starts a walk.
    /// </summary>
    protected void Goto(Tile tileA, Tile tileB, float delay, bool running) {

        m_Running = running;

        // Init pathfind nodes
        FindAndGetPath(tileA, tileB);
        
        iTween.Stop( gameObject );
        m_MeshRenderer.enabled = false;

        // Teleport to point A        
        float posX = tileA.transform.position.x;
        // The -55 + 24 offset puts the sprite 31 units below the tile position; every tile target
        // in the walk uses the same offset.
        float posY = tileA.transform.position.y - 55f + 24f;
        // z rises with y, which ties draw depth to screen height. Worked example: tile y 100 gives
        // y 69 and z (69 + 55 - 30 - 10000) * 0.00001 - 0.1 = -0.19906.
        float posZ = ((posY + 55f - 30 - 10000) * 0.00001f) - 0.1f;
        gameObject.transform.position = new Vector3 (posX, posY, posZ);

        // Begin to walk
        CancelInvoke( "BeginMove" );
        // Invoke finds BeginMove by its name, so renaming that method stops every walk from
        // starting.
        Invoke( "BeginMove", delay );
    }
    
    /// <summary>
    /// Walks from tileA to the building's entry tile, then one more step onto its door tile, which
    /// ends the path with INVALID_DIR.
    /// </summary>
    protected void Goto( Tile tileA, Building buildingB, float delay, bool running ) {

        m_Running = running;

        FindAndGetPath(tileA, buildingB.GetEntryTile());

        iTween.Stop( gameObject );

        // Pathfinding does not return the door tile, so it is added here as the final node.
        S_PathNode doorNode;
        doorNode.x = (int)buildingB.GetDoorTile().GetX();
        doorNode.y = (int)buildingB.GetDoorTile().GetY();
        doorNode.dir = eDirection.INVALID_DIR;
        m_PathNodes.Add(doorNode);

        // S_PathNode is a struct, so tempNode is a copy and changing its dir has no effect on the
        // list until the copy is written back. The new dir points from the entry tile to the door.
        S_PathNode tempNode = m_PathNodes[m_PathNodes.Count - 2];
        tempNode.dir = m_MapManager.Vector2toDirection(new Vector2(m_PathNodes[m_PathNodes.Count - 1].x - m_PathNodes[m_PathNodes.Count - 2].x,
            m_PathNodes[m_PathNodes.Count - 1].y - m_PathNodes[m_PathNodes.Count - 2].y));
        // Removing at Count-2 and then inserting before the last element puts the updated copy
        // back in its own slot: [A, E, D] becomes [A, D], then [A, E', D].
        m_PathNodes.RemoveAt(m_PathNodes.Count - 2);
        m_PathNodes.Insert(m_PathNodes.Count - 1, tempNode);

        m_MeshRenderer.enabled = false;

        // Teleport to point A        
        float posX = tileA.transform.position.x;
        float posY = tileA.transform.position.y - 55f + 24f;
        float posZ = ((posY + 55f - 30 - 10000) * 0.00001f) - 0.1f;
        gameObject.transform.position = new Vector3 (posX, posY, posZ);

        CancelInvoke( "BeginMove" );
        Invoke( "BeginMove", delay );

    }

    /// <summary>
    /// Starts at buildingA's door, steps onto its entry tile, then follows the path to tileB. The
    /// agent is placed on the door tile, not on the entry tile.
    /// </summary>
    protected void Goto( Building buildingA, Tile tileB, float delay, bool running ) {

        m_Running = running;

        FindAndGetPath(buildingA.GetEntryTile(), tileB);

        iTween.Stop( gameObject );
        
        // Insert the building A door_tile to the beginning of the path reference table
        S_PathNode doorNode;
        doorNode.x = (int)buildingA.GetDoorTile().GetX();
        doorNode.y = (int)buildingA.GetDoorTile().GetY();
        // The door node faces the first path node (the entry tile), so the first leg out of the
        // building uses the right animation.
        doorNode.dir = m_MapManager.Vector2toDirection(
			new Vector2(m_PathNodes[0].x - doorNode.x, m_PathNodes[0].y- doorNode.y));
        m_PathNodes.Insert(0, doorNode);

        m_MeshRenderer.enabled = false;

        // Teleport to point A
        float posX = buildingA.GetDoorTile().transform.position.x;
        float posY = buildingA.GetDoorTile().transform.position.y - 55f + 24f;
        float posZ = ((posY + 55f - 30 - 10000) * 0.00001f) - 0.1f;
        gameObject.transform.position = new Vector3 (posX, posY, posZ);

        CancelInvoke( "BeginMove" );
        Invoke( "BeginMove", delay );
    }

    /// <summary>
    /// Adds door A at the front and door B at the end, so the walk runs door A, entry A, path,
    /// entry B, door B. If a building or door tile is null it returns at once, and any walk already
    /// running goes on.
    /// </summary>
    protected void Goto( Building buildingA, Building buildingB, float delay, bool running ) {

        // Safety check
        if( (buildingA == null) || (buildingA.GetDoorTile() == null) || (buildingB == null) || (buildingB.GetDoorTile() == null) ) {
            return;
        }

        m_Running = running;

        FindAndGetPath(buildingA.GetEntryTile(), buildingB.GetEntryTile());

        iTween.Stop( gameObject );
        
        // Insert the building A door_tile to the beginning of the path reference table
        S_PathNode doorNodeA;
        doorNodeA.x = (int)buildingA.GetDoorTile().GetX();
        doorNodeA.y = (int)buildingA.GetDoorTile().GetY();
        doorNodeA.dir = m_MapManager.Vector2toDirection(
			new Vector2(m_PathNodes[0].x - doorNodeA.x, m_PathNodes[0].y- doorNodeA.y));
        m_PathNodes.Insert(0, doorNodeA);        

        // Insert the building B door_tile to the end of the path reference table
        S_PathNode doorNodeB;
        doorNodeB.x = (int)buildingB.GetDoorTile().GetX();
        doorNodeB.y = (int)buildingB.GetDoorTile().GetY();
        doorNodeB.dir = eDirection.INVALID_DIR;
        m_PathNodes.Add(doorNodeB);

        S_PathNode tempNode = m_PathNodes[m_PathNodes.Count - 2];
        tempNode.dir = m_MapManager.Vector2toDirection(new Vector2(m_PathNodes[m_PathNodes.Count - 1].x - m_PathNodes[m_PathNodes.Count - 2].x,
            m_PathNodes[m_PathNodes.Count - 1].y - m_PathNodes[m_PathNodes.Count - 2].y));
        m_PathNodes.RemoveAt(m_PathNodes.Count - 2);
        m_PathNodes.Insert(m_PathNodes.Count - 1, tempNode);

        m_MeshRenderer.enabled = false;
        
        // Teleport to point A
        float posX = buildingA.GetDoorTile().transform.position.x;
        float posY = buildingA.GetDoorTile().transform.position.y - 55f + 24f;
        float posZ = ((posY + 55f - 30 - 10000) * 0.00001f) - 0.1f;
        gameObject.transform.position = new Vector3 (posX, posY, posZ);

        // Begin to go
        CancelInvoke( "BeginMove" );
        Invoke( "BeginMove", delay );
    }

    /// <summary>
    /// Walks from where the agent is now to buildingA's door, without teleporting, so a walk can be
    /// redirected partway through.
    /// </summary>
    protected void Goto( Building buildingA, float delay, bool running ) {

        // Safety check
        if( (buildingA == null) || (buildingA.GetDoorTile() == null) ) {
            return;
        }

        m_Running = running;

        // While moving, m_PathNodeIndex already names the tile being approached, because BeginMove
        // and Step increment it after starting each tween; that tile becomes the new start.
        // Otherwise the last located tile is used, and if it is null, FindAndGetPath leaves the
        // old path in place.
        if (m_Moving)
        {
            m_LocatedTile = m_MapManager.GetTile((uint)m_PathNodes[m_PathNodeIndex].x, (uint)m_PathNodes[m_PathNodeIndex].y);
        }        

        FindAndGetPath(m_LocatedTile, buildingA.GetEntryTile());

        // Stopping the tween leaves the agent where it is, and BeginMove then tweens from there
        // straight to node 1.
        iTween.Stop( gameObject );
        
        S_PathNode doorNodeA;
        doorNodeA.x = (int)buildingA.GetDoorTile().GetX();
        doorNodeA.y = (int)buildingA.GetDoorTile().GetY();
        doorNodeA.dir = eDirection.INVALID_DIR;
        m_PathNodes.Add(doorNodeA);

        S_PathNode tempNode = m_PathNodes[m_PathNodes.Count - 2];
        tempNode.dir = m_MapManager.Vector2toDirection(new Vector2(m_PathNodes[m_PathNodes.Count - 1].x - m_PathNodes[m_PathNodes.Count - 2].x,
            m_PathNodes[m_PathNodes.Count - 1].y - m_PathNodes[m_PathNodes.Count - 2].y));
        m_PathNodes.RemoveAt(m_PathNodes.Count - 2);
        m_PathNodes.Insert(m_PathNodes.Count - 1, tempNode);
        m_MeshRenderer.enabled = false;

        CancelInvoke( "BeginMove" );
        Invoke( "BeginMove", delay );
    }

    /// <summary>
    /// Starts the walk at node 0 and tweens toward node 1. The renderer is shown unless the map is
    /// in deploy mode.
    /// </summary>
    protected void BeginMove() {

        m_Moving = true;

        if (!Project2App.instance.mapManager.IsDeployMode())
        {
            m_MeshRenderer.enabled = true;
        }        

        // Get the first path node
        m_PathNodeIndex = 0;

        // A path of one tile: the agent is already there.
        if (m_PathNodes.Count == 1)
        {
            // With index 0, Step finds 0 >= Count - 1 and ends the walk at once.
            Step();
            return;
        }

        // Play walking animation
        PlayAnimation("nWalk", m_PathNodes[m_PathNodeIndex].dir);

        // Get the destination tile
        Tile destTile = m_MapManager.GetTile((uint)m_PathNodes[m_PathNodeIndex + 1].x, (uint)m_PathNodes[m_PathNodeIndex + 1].y);

        // Calculate destination position
        float destPosX = destTile.transform.position.x;
        float destPosY = destTile.transform.position.y - 55f + 24f;
        float destPosZ = ((destPosY + 55f - 30 - 10000) * 0.00001f) - 0.1f;

        // Move to the tile
        float speed;
        if (m_Running)
        {
            speed = RUN_SPEED;
        }
        else
        {
            speed = WALK_SPEED;
        }

        // A linear, speed-based tween, so its duration grows with distance; oncomplete sends Step
        // to this GameObject by name.
        iTween.MoveTo( gameObject, iTween.Hash( "x", destPosX, "y", destPosY, "z", destPosZ, "speed", speed, 
            "easetype", iTween.EaseType.linear, "oncomplete", "Step" ) );

        // Incremented after the tween starts, so during a leg the index names the target tile, and
        // Step treats that tile as reached.
        m_PathNodeIndex++;
    }

    /// <summary>
    /// Runs when a leg's tween finishes: it records the reached tile, then either ends the walk or
    /// starts the next leg. For N ≥ 2 nodes it runs N - 1 times after BeginMove.
    /// </summary>
    public virtual void Step() {

        // Update the tiles position
        m_LocatedTile = m_MapManager.GetTile((uint)m_PathNodes[m_PathNodeIndex].x, (uint)m_PathNodes[m_PathNodeIndex].y);
        m_LastNodePos.x = gameObject.transform.position.x;
        m_LastNodePos.y = gameObject.transform.position.y;

        // Check if we have reached the destination already
        if ((m_PathNodeIndex >= (m_PathNodes.Count - 1)) || m_ForceReachDestination) {
            // The forced flag is cleared before ending, so it applies to one walk only.
            m_ForceReachDestination = false;
            m_MeshRenderer.enabled = false;
            ReachDestination();
            m_Moving = false;
            return;
        }
                
        // The reached node's dir gives the heading of the leg about to start.
        PlayAnimation("nWalk", m_PathNodes[m_PathNodeIndex].dir);

        // Get the destination tile
        Tile destTile = m_MapManager.GetTile((uint)m_PathNodes[m_PathNodeIndex + 1].x, (uint)m_PathNodes[m_PathNodeIndex + 1].y);

        // Calculate destination position
        float destPosX = destTile.transform.position.x;
        float destPosY = destTile.transform.position.y - 55f + 24f;
        float destPosZ = ((destPosY + 55f - 30 - 10000) * 0.00001f) - 0.1f;

        // Move to the tile

        float speed;
        if (m_Running)
        {
            speed = RUN_SPEED;
        }
        else
        {
            speed = WALK_SPEED;
        }
        iTween.MoveTo( gameObject, iTween.Hash( "x", destPosX, "y", destPosY, "z", destPosZ, "speed", speed, 
            "easetype", iTween.EaseType.linear, "oncomplete", "Step" ) );

        m_PathNodeIndex++;
    }

    /// <summary>
    /// Rebuilds m_PathNodes using the map manager's A* search and its per-node directions. If
    /// either tile is null it returns without clearing, so the previous path stays.
    /// </summary>
    public void FindAndGetPath(Tile tileA, Tile tileB) {

        if (tileA == null || tileB == null)
            return;
               
        m_PathNodes.Clear();

        // If tile A and tile B is the same, return the node containing the single tile.
        if (tileA == tileB)
        {
            S_PathNode newNode;
            newNode = new S_PathNode();
            newNode.x = (int)tileA.GetX();
            newNode.y = (int)tileA.GetY();
            m_PathNodes.Add(newNode);
        }
        else
        {
            // Get path then calculate the direction for each node
            m_MapManager.AStarFindPath((int)tileA.GetX(), (int)tileA.GetY(), (int)tileB.GetX(), (int)tileB.GetY(), true);
            // Directions are computed on the map manager's path before it is read back.
            m_MapManager.CalcuDirection();

            // Save the resulting path
            List<S_PathNode> path = m_MapManager.GetPathNodes();

            // Nodes are copied into this agent's own list, so later door-node inserts and removals
            // do not change the list GetPathNodes returned.
            for (var i = 0; i < path.Count; i++)
            {
                m_PathNodes.Add(path[i]);
            }
        }        
    }

    /// <summary>
    /// Clips are looked up only with the suffixes -UR and -BR; westward directions reuse them with
    /// the sprite mirrored. Example: "nWalk" with DIR_SW plays "nWalk-BR" flipped. Any other
    /// direction, such as INVALID_DIR, leaves the clip and flip as they were.
    /// </summary>
    public void PlayAnimation(String name, eDirection dir) {
        switch (dir)
        {
            case eDirection.DIR_NE:
                m_Animator.Play(name + "-UR");
                m_Sprite.FlipX = false;
                break;
            case eDirection.DIR_SE:
                m_Animator.Play(name + "-BR");
                m_Sprite.FlipX = false;
                break;
            case eDirection.DIR_SW:
                m_Animator.Play(name + "-BR");
                m_Sprite.FlipX = true;
                break;
            case eDirection.DIR_NW:
                m_Animator.Play(name + "-UR");
                m_Sprite.FlipX = true;
                break;
        }
    }

    /// <summary>
    /// Places the agent at point 0 of the building's working path and walks it at WALK_SPEED to a
    /// random even ring point, where WorkingStep2 starts a working animation. A null argument
    /// reuses the building set before; if there is none, it returns after clearing m_LocatedTile.
    /// </summary>
    public virtual void StartWorking(Building building) {

        m_LocatedTile = null;

        if (building != null)
        {
            m_WorkingBuilding = building;
        }

        if (m_WorkingBuilding == null)
            return;

        // Runs before the new tween so that a leftover walk or working sequence cannot fight it.
        Stop();

        m_WorkingPaths = m_WorkingBuilding.GetWorkingPath();
        if (!Project2App.instance.mapManager.IsDeployMode())
        {
            m_MeshRenderer.enabled = true;
        }
        // Working points use a -55 y offset, unlike the -31 used for tiles, and keep the point's
        // own z.
        this.transform.position = new Vector3(m_WorkingPaths[0].x, m_WorkingPaths[0].y - 55f, m_WorkingPaths[0].z);

        m_WorkingNode = UnityEngine.Random.Range(1, WORKING_NODE_COUNT) * 2;

        // With SetSpeedBased, the second argument is read as a speed, not a duration.
        transform.DOMove(new Vector3(m_WorkingPaths[m_WorkingNode].x, m_WorkingPaths[m_WorkingNode].y - 55f,
            m_WorkingPaths[m_WorkingNode].z), WALK_SPEED, false)
            .SetSpeedBased(true)
            .SetEase(Ease.Linear)
            .OnComplete(WorkingStep2);

        m_WorkingPathsNodeList.Clear();
        m_WorkingPathsNodeList.Add(m_WorkingNode);
        PlayAnimation("nWalk", CalcuDirection(0, m_WorkingNode));
    }

    /// <summary>
    /// Picks a new even ring point and walks there around the ring in a random direction, one
    /// DOTween leg per index, each leg taking one second. If the pick matches the current point, it
    /// only plays a new working animation.
    /// </summary>
    protected virtual void WorkingStep1() {

        int nextNodeIndex = UnityEngine.Random.Range(1, WORKING_NODE_COUNT) * 2;

        if (nextNodeIndex == m_WorkingNode)
        {
            WorkingStep2();
            return;
        }

        int moveDirection = UnityEngine.Random.Range(0, 2);

        m_WorkingPathsNodeList.Clear();
        int beginNode = m_WorkingNode;

        // The rising branch wraps from 8 to 1 (from 8 to 4 gives 1, 2, 3, 4), and the falling
        // branch wraps from 1 to 8 (from 2 to 6 gives 1, 8, 7, 6). Each loop visits every ring
        // index, so it ends within eight steps.
        if (moveDirection == 0)//clockwise
        {
            while (true)
            {
                int currentNode = beginNode + 1;
                if (currentNode >= 9)
                {
                    currentNode = 1;
                }
                m_WorkingPathsNodeList.Add(currentNode);
                beginNode = currentNode;
                if (currentNode == nextNodeIndex)
                {
                    break;
                }
            }
        }
        else
        {
            while (true)
            {
                int currentNode = beginNode - 1;
                if (currentNode <= 0)
                {
                    currentNode = 8;
                }
                m_WorkingPathsNodeList.Add(currentNode);
                beginNode = currentNode;
                if (currentNode == nextNodeIndex)
                {
                    break;
                }
            }
        }
        
        m_WorkingSequence = DOTween.Sequence();

        for (int i = 0; i < m_WorkingPathsNodeList.Count; i++)
        {
            // Each leg's OnComplete calls WorkingMovingStep, which turns the sprite for the
            // following leg.
            m_WorkingSequence.Append(transform.DOMove(new Vector3(m_WorkingPaths[m_WorkingPathsNodeList[i]].x, m_WorkingPaths[m_WorkingPathsNodeList[i]].y - 55f,
            m_WorkingPaths[m_WorkingPathsNodeList[i]].z), 1f, false)
            .SetEase(Ease.Linear)
            .OnComplete(WorkingMovingStep));
        }
        m_WorkingSequence.AppendCallback(WorkingStep2);
        m_WorkingSequence.OnKill(() => m_WorkingSequence = null);
        m_WorkingSequence.Play();


        m_WorkingPathNodeIdex = 0;
        // The first leg runs from the old point to the first listed point, so this must run before
        // m_WorkingNode is overwritten below.
        PlayAnimation("nWalk", CalcuDirection(m_WorkingNode, m_WorkingPathsNodeList[m_WorkingPathNodeIdex]));

        // This equals nextNodeIndex, and the WorkingStep2 call at the end of the sequence reads
        // it.
        m_WorkingNode = m_WorkingPathsNodeList[m_WorkingPathsNodeList.Count - 1];
    }

    /// <summary>
    /// Sets the facing from the ring point reached: 2 faces NW, 4 SW, 6 SE, 8 NE, and any other
    /// value NW. It then plays one randomly chosen name from m_WorkingAnimationNames, which must
    /// not be empty.
    /// </summary>
    protected virtual void WorkingStep2() {

        eDirection dir = eDirection.DIR_NW;

        switch (m_WorkingNode)
        {
            case 2:
                dir = eDirection.DIR_NW;
                break;
            case 4:
                dir = eDirection.DIR_SW;
                break;
            case 6:
                dir = eDirection.DIR_SE;
                break;
            case 8:
                dir = eDirection.DIR_NE;
                break;
        }
        
        PlayAnimation(m_WorkingAnimationNames[UnityEngine.Random.Range(0, m_WorkingAnimationNames.GetLength(0))], dir);
    }

    /// <summary>
    /// Called as each leg ends; it turns the sprite toward the next leg and moves the index on.
    /// After the last leg the index is Count - 1, so it returns and leaves the facing to
    /// WorkingStep2.
    /// </summary>
    private void WorkingMovingStep() {
        if (m_WorkingPathNodeIdex >= m_WorkingPathsNodeList.Count - 1)
        {
            return;
        }
        PlayAnimation("nWalk", CalcuDirection(m_WorkingPathsNodeList[m_WorkingPathNodeIdex], m_WorkingPathsNodeList[m_WorkingPathNodeIdex+1]));
        m_WorkingPathNodeIdex++;
    }

    /// <summary>
    /// Picks a random connected road from the player's own road data in the main city, or from the
    /// visited host's otherwise. It then picks one of the tiles (x, y), (x-1, y), (x, y-1) or (x-1,
    /// y-1), and returns null if no road is connected.
    /// </summary>
    public Tile FindRandomRoadTile() {

        List<S_RoadData> roadDataList = new List<S_RoadData>();

        Dictionary<int, S_RoadData> roadData = null;
        if (Project2App.instance.mapManager.GameMode == MapManager.eGameMode.GAMEMODE_MAIN_CITY)
        {
            roadData = Project2App.instance.roleSystem.GetRoleData().roadData;            
        }
        else
        {
            roadData = Project2App.instance.m_VisitSystem.HostRoleData.roadData;            
        }

        foreach (KeyValuePair<int, S_RoadData> pair in roadData)
        {
            if (pair.Value.roadConnect)
            {
                roadDataList.Add(pair.Value);
            }
        }

        if (roadDataList.Count == 0)
        {
            return null;
        }

        int roadIndex = UnityEngine.Random.Range(0, roadDataList.Count);
        S_RoadData actualRoadData = roadDataList[roadIndex];
        // Random.Range(0, 4) gives 0 to 3, so the default branch is never reached.
        int tileIndex = UnityEngine.Random.Range(0, 4);

        Tile tile = null;
        switch (tileIndex)
        {
            case 0:
                tile = m_MapManager.GetTile((uint)actualRoadData.x, (uint)actualRoadData.y);
                break;
            case 1:
                tile = m_MapManager.GetTile((uint)(actualRoadData.x - 1), (uint)(actualRoadData.y));
                break;
            case 2:
                tile = m_MapManager.GetTile((uint)(actualRoadData.x), (uint)(actualRoadData.y - 1));
                break;
            case 3:
                tile = m_MapManager.GetTile((uint)(actualRoadData.x - 1), (uint)(actualRoadData.y - 1));
                break;
            default:
                break;
        }

        return tile;
    }

    /// <summary>
    /// Gives the direction between two working-path points from the signs of their x and y
    /// differences: a step of (+10, +5) gives DIR_NE and (-10, -5) gives DIR_SW. If either
    /// difference is exactly zero it returns INVALID_DIR, which PlayAnimation ignores.
    /// </summary>
    protected eDirection CalcuDirection(int indexA, int indexB) {
        Vector2 vec = new Vector2(m_WorkingPaths[indexB].x - m_WorkingPaths[indexA].x,
            m_WorkingPaths[indexB].y - m_WorkingPaths[indexA].y);
        if (vec.x > 0 && vec.y > 0)
        {
            return eDirection.DIR_NE;
        }
        else if (vec.x < 0 && vec.y > 0)
        {
            return eDirection.DIR_NW;
        }
        else if (vec.x < 0 && vec.y < 0)
        {
            return eDirection.DIR_SW;
        }
        else if (vec.x > 0 && vec.y < 0)
        {
            return eDirection.DIR_SE;
        }

        return eDirection.INVALID_DIR;
    }

    /// <summary>
    /// True from BeginMove until Step ends the walk; working motion never sets it.
    /// </summary>
    public bool IsMoveing() {
        return m_Moving;
    }
}

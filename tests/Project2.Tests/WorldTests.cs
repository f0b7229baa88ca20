/*
 * Exercises the fight camera, citizen walking and working, and A* path search by driving the real
 * app one engine frame at a time with scripted input. StartApp builds the app with its resources
 * and adds a driver component that calls the app's private Update every frame, so the state
 * machine advances without its start sequence. FightApp then replays the opening battle, waits for
 * FightState and steps once with the cursor at 960,540. The tests share Project2App.instance,
 * Input and Engine, so each sets the input it needs and releases held keys and touches before
 * relying on later frames.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// The opening battle, agents on the map and the fight camera.
public class WorldTests
{
    // Runs the app's state machine each frame without its start sequence.
    public class AppDriver : MonoBehaviour
    {
        /// <summary>
        /// Looked up once, since Update is a private instance method; it is called on the
        /// Project2App.instance singleton.
        /// </summary>
        static readonly MethodInfo s_Update = typeof(Project2App).GetMethod("Update", BindingFlags.Instance | BindingFlags.NonPublic);

        void Update()
        {
            // Update takes no arguments, hence null; the app must already exist when the driver's
            // first frame runs.
            s_Update.Invoke(Project2App.instance, null);
        }
    }

    // A citizen as the game's agent classes drive one: it walks where it is sent, and on reaching a
    // building it works round it.
    public class Walker : Agent
    {
        /// <summary>
        /// Every tile the walker steps onto, in order, so a test can check the route.
        /// </summary>
        public readonly List<Tile> steps = new List<Tile>();
        /// <summary>
        /// One entry per change of working node: the node it left, followed by
        /// m_WorkingPathsNodeList.
        /// </summary>
        public readonly List<List<int>> ringMoves = new List<List<int>>();
        /// <summary>
        /// The walker's offset from its current working node at each stop.
        /// </summary>
        public readonly List<Vector3> workStops = new List<Vector3>();
        /// <summary>
        /// Name of the clip playing at each working stop.
        /// </summary>
        public readonly List<string> workClips = new List<string>();
        /// <summary>
        /// The building to work at on arrival; null means arrival just ends the walk.
        /// </summary>
        public Building target;
        /// <summary>
        /// Count of ReachDestination calls, which the tests wait on.
        /// </summary>
        public int reached;

        /// <summary>
        /// Each entry point sets target before Goto so that ReachDestination knows whether to start
        /// working; only Enter keeps a building.
        /// </summary>
        public void Walk(Tile a, Tile b) { target = null; Goto(a, b, 0f, true); }
        public void Enter(Tile a, Building b) { target = b; Goto(a, b, 0f, true); }
        public void Leave(Building a, Tile b) { target = null; Goto(a, b, 0f, true); }
        public void Visit(Building a, Building b) { target = null; Goto(a, b, 0f, true); }

        public override void ReachDestination()
        {
            // Counted before working starts, so a wait on this counter also ends for Enter.
            reached++;
            if (target != null)
            {
                // Set before StartWorking, so the clips at working stops come from this list.
                m_WorkingAnimationNames = new[] { "nWork" };
                StartWorking(target);
            }
        }

        public override void Step()
        {
            // Records the tile of the current path node before base.Step moves on; the node is
            // cast to uint because GetTile takes uint coordinates.
            steps.Add(m_MapManager.GetTile((uint)m_PathNodes[m_PathNodeIndex].x, (uint)m_PathNodes[m_PathNodeIndex].y));
            base.Step();
        }

        protected override void WorkingStep1()
        {
            // Stores the node before base.WorkingStep1 picks the next one, so a step that keeps
            // the node adds no move.
            int from = m_WorkingNode;
            base.WorkingStep1();
            if (m_WorkingNode != from)
            {
                List<int> move = new List<int> { from };
                move.AddRange(m_WorkingPathsNodeList);
                ringMoves.Add(move);
            }
        }

        protected override void WorkingStep2()
        {
            base.WorkingStep2();
            // After base.WorkingStep2 the walker should sit at a fixed offset from its node; the
            // agent test expects (0, -55).
            workStops.Add(transform.position - WorkingPaths[m_WorkingNode]);
            workClips.Add(m_Animator.CurrentClip.name);
            // Schedules the next WorkingStep1 half a second later, so working loops stop, move,
            // stop, and ringMoves keeps growing.
            Invoke("WorkingStep1", 0.5f);
        }
    }

    // The app with its resource databases, as its start sequence leaves it.
    static Project2App StartApp()
    {
        Project2App app = UiTree.AppWithResources();
        // Without this driver nothing advances the app's state machine during Engine steps.
        new GameObject("Driver").AddComponent<AppDriver>();
        return app;
    }

    static Project2App FightApp()
    {
        Project2App app = StartApp();
        app.combatManager.LoadOpenningBattleData();
        app.combatManager.Replay(true);
        // Loading the data and replaying must move the app into FightState within the wait, or the
        // test fails here.
        Assert.True(TestApp.Until(() => app.GetCurrentState() is FightState));
        Input.mousePosition = new Vector3(960, 540, 0);
        // One frame with the cursor at 960,540, so every camera test starts from the same cursor
        // position.
        Engine.Step();
        return app;
    }

    static Vector3 CameraPos()
    {
        return Project2App.instance.dalvitix2DSystem.GetMainCameraObject().transform.position;
    }

    static void Drag(Vector2 from, Vector2 to)
    {
        Input.mousePosition = from;
        // The button is left held when Drag returns, so callers release it; the fling check relies
        // on that.
        Input.SetKey(KeyCode.Mouse0, true);
        Engine.Run(3);
        Input.mousePosition = to;
        Engine.Run(3);
    }

    [Fact]
    public void OpeningBattle_FreshSaveGoesFromLoginIntoItsReplay()
    {
        // A fresh GameSystemData, so the app must pass through login into the opening battle
        // replay without a policy server connection.
        Project2App app = TestApp.Create(new GameSystemData());
        Assert.True(TestApp.RunToState("FightState"));
        Assert.True(app.combatManager.IsReplayMode);
        Assert.Equal(ENUM_CombatState.ENUM_CombatState_Battling, app.combatManager.GetCombatData().state);
        Assert.False(app.serverSevice.IsConnectToPolicyServer());
    }

    [Fact]
    public void Agent_WalksTilesDoorsAndWorksRoundBuilding()
    {
        Project2App app = StartApp();
        MapManager map = app.mapManager;
        map.CreateMap();
        Building home = new GameObject("Home").AddComponent<Building>();
        home.Place(10, 10);
        Building shop = new GameObject("Shop").AddComponent<Building>();
        shop.Place(20, 4);
        GameObject go = new GameObject("Citizen");
        go.AddComponent<MeshRenderer>();
        go.AddComponent<tk2dSprite>();
        tk2dSpriteAnimator animator = go.AddComponent<tk2dSpriteAnimator>();
        Walker walker = go.AddComponent<Walker>();
        // The walker must be initialised before any Walk, Enter, Leave or Visit call.
        walker.Init(1);

        // Tile to tile, round the home.
        Tile start = map.GetTile(9, 9), end = map.GetTile(14, 14);
        walker.Walk(start, end);
        Assert.True(TestApp.Until(() => walker.reached == 1));
        // Ten steps is the grid distance from (9,9) to (14,14), 5 + 5, so the route is a shortest
        // one.
        AssertWalk(walker.steps, start, end, 10);
        // The walker ends 31 units below the tile's centre and keeps its own z.
        AssertNear(end.transform.position + new Vector3(0, -31f, walker.transform.position.z), walker.transform.position);
        Assert.StartsWith("nWalk-", animator.CurrentClip.name);
        // From a tile to itself: reached at once.
        walker.Walk(end, end);
        // A walk onto the same tile still calls ReachDestination.
        Assert.True(TestApp.Until(() => walker.reached == 2));

        // Building to tile, then building to building: out of the home's door, into the shop's.
        walker.steps.Clear();
        walker.Leave(home, start);
        Assert.True(TestApp.Until(() => walker.reached == 3));
        Assert.Equal(home.GetEntryTile(), walker.steps[0]);
        // After the entry tile come two grid steps from the home's entry tile to start.
        AssertWalk(walker.steps.GetRange(1, walker.steps.Count - 1), home.GetEntryTile(), start, 2);
        walker.steps.Clear();
        walker.Visit(home, shop);
        Assert.True(TestApp.Until(() => walker.reached == 4));
        Assert.Equal(home.GetEntryTile(), walker.steps[0]);
        Assert.Equal(shop.GetDoorTile(), walker.steps[walker.steps.Count - 1]);
        // The first entry is the home's entry tile and the last is the shop's door tile; the 16
        // steps between them run from entry tile to entry tile.
        AssertWalk(walker.steps.GetRange(1, walker.steps.Count - 2), home.GetEntryTile(), shop.GetEntryTile(), 16);

        // Tile to the shop's door, then work round the shop's ring of nodes.
        walker.steps.Clear();
        walker.Enter(end, shop);
        // Three ring moves only arrive through the Invoke loop in WorkingStep2.
        Assert.True(TestApp.Until(() => walker.ringMoves.Count >= 3));
        Assert.Equal(shop.GetDoorTile(), walker.steps[walker.steps.Count - 1]);
        Assert.Equal(shop, walker.WorkingBuilding);
        foreach (List<int> move in walker.ringMoves)
        {
            for (int i = 1; i < move.Count; i++)
            {
                // Adding 8 keeps the difference non-negative: 7 to 0 gives (0 - 7 + 8) % 8 = 1 and
                // 0 to 7 gives 7, so each hop goes to a neighbouring node on an eight-node ring in
                // either direction.
                int d = (move[i] - move[i - 1] + 8) % 8;
                Assert.True(d == 1 || d == 7, "ring step " + move[i - 1] + " -> " + move[i]);
            }
            // Every move ends on an even node.
            Assert.True(move[move.Count - 1] % 2 == 0);
        }
        foreach (Vector3 offset in walker.workStops)
        {
            Assert.True(Mathf.Abs(offset.x) < 0.01f && Mathf.Abs(offset.y + 55f) < 0.01f, "work stop off its node: " + offset);
        }
        Assert.All(walker.workClips, clip => Assert.StartsWith("nWork-", clip));
    }

    static void AssertNear(Vector3 expected, Vector3 actual)
    {
        // Compares the whole distance between the vectors, not each axis.
        Assert.True((expected - actual).magnitude < 0.01f, "expected " + expected + ", got " + actual);
    }

    // Each step goes to a grid neighbour over walkable tiles, from next to start to end.
    static void AssertWalk(List<Tile> steps, Tile start, Tile end, int length)
    {
        // Checked first, so an empty list with a nonzero length fails here instead of passing the
        // neighbour checks.
        Assert.Equal(length, steps.Count);
        Tile last = start;
        foreach (Tile t in steps)
        {
            // Cast to int so the difference can go negative; the first step is measured from
            // start.
            Assert.Equal(1, Mathf.Abs((int)t.GetX() - (int)last.GetX()) + Mathf.Abs((int)t.GetY() - (int)last.GetY()));
            Assert.True(t.m_Walkable);
            last = t;
        }
        // With no steps, last stays start.
        Assert.Equal(end, last);
    }

    [Fact]
    public void FightCamera_DragFlingWheelPinchAndGMConsole()
    {
        Project2App app = FightApp();
        tk2dCamera cam = app.dalvitix2DSystem.GetMainCamera();
        Assert.Equal(0.5f, cam.ZoomFactor);

        // Drag 100 px left and 50 down: the camera moves the other way, twice as far at zoom 0.5.
        Drag(new Vector2(960, 540), new Vector2(860, 490));
        // A cursor move of (-100, -50) px gives (200, 100): the opposite direction, times 1 / 0.5.
        AssertNear(new Vector3(200, 100, -1000), CameraPos());

        // A quick move before release flings on: twice the last move, eased over half a second.
        Input.mousePosition = new Vector2(840, 490);
        Input.SetKey(KeyCode.Mouse0, false);
        Engine.Run(30);
        // The last cursor move of 20 px left ends 80 world units further along x after 30 frames;
        // y is unchanged because that move had no vertical part.
        AssertNear(new Vector3(280, 100, -1000), CameraPos());

        // The wheel zooms by 0.1 and keeps the world point under the cursor.
        Input.mousePosition = new Vector2(1200, 700);
        Vector3 under = cam.camera.ScreenToWorldPoint(Input.mousePosition);
        Input.SetScroll(1f);
        Engine.Step();
        // One scroll notch adds 0.1 to the starting 0.5.
        Assert.Equal(0.6f, cam.ZoomFactor, 4);
        Vector3 after = cam.camera.ScreenToWorldPoint(Input.mousePosition);
        Assert.Equal(under.x, after.x, 2);
        Assert.Equal(under.y, after.y, 2);

        // Two fingers moving apart zoom in; their centre moving drags the map.
        Touch a = new Touch { phase = TouchPhase.Moved, position = new Vector2(800, 500) };
        Touch b = new Touch { phase = TouchPhase.Moved, position = new Vector2(1000, 500) };
        Input.SetTouches(a, b);
        // This first frame sets the touch baseline; on the next frame the fingers go from 200 to
        // 400 px apart and their centre rises from y 500 to 540.
        Engine.Step();
        a.position = new Vector2(700, 540);
        b.position = new Vector2(1100, 540);
        Input.SetTouches(a, b);
        Vector3 before = CameraPos();
        Engine.Step();
        Assert.True(cam.ZoomFactor > 0.6f);
        Assert.True(CameraPos().y < before.y);
        // Clears the touches so later frames see none.
        Input.SetTouches();

        // Enter opens the GM console and focuses its input.
        Assert.False(GUIGMCommand.instance.gameObject.activeSelf);
        Input.SetKey(KeyCode.Return, true);
        Engine.Step();
        Assert.True(GUIGMCommand.instance.gameObject.activeSelf);
        Assert.True(GUIGMCommand.instance.m_TextInput.IsFocus);
    }

    [Fact]
    public void FightCamera_DragClampsToBoundsScaledByZoom()
    {
        FightApp();
        Drag(new Vector2(1900, 1000), new Vector2(0, 0));
        // A drag far past the bounds stops at (735, 900).
        AssertNear(new Vector3(735, 900, -1000), CameraPos());
        Input.SetKey(KeyCode.Mouse0, false);
        // Release plus one frame, so the next drag starts with the button up.
        Engine.Step();
        Drag(new Vector2(0, 0), new Vector2(1900, 1000));
        // A drag the other way stops at (-600, -115).
        AssertNear(new Vector3(-600, -115, -1000), CameraPos());
    }

    [Fact]
    public void FightCamera_WheelZoomStaysWithinHalfToOneAndAHalf()
    {
        Project2App app = FightApp();
        tk2dCamera cam = app.dalvitix2DSystem.GetMainCamera();
        for (int i = 0; i < 15; i++)
        {
            Input.SetScroll(1f);
            Engine.Step();
        }
        // Fifteen notches of 0.1 from 0.5 would give 2.0; the zoom stops at 1.5.
        Assert.Equal(1.5f, cam.ZoomFactor, 4);
        for (int i = 0; i < 15; i++)
        {
            Input.SetScroll(-1f);
            Engine.Step();
        }
        // Fifteen notches down would pass zero; the zoom stops at 0.5.
        Assert.Equal(0.5f, cam.ZoomFactor, 4);
    }

    [Fact]
    public void FightCamera_BlockedWhileLockedInputTakenOrOpeningBattle()
    {
        Project2App app = FightApp();
        app.dalvitix2DSystem.m_LockMainCamera = true;
        Drag(new Vector2(960, 540), new Vector2(860, 490));
        Input.SetKey(KeyCode.Mouse0, false);
        app.dalvitix2DSystem.m_LockMainCamera = false;
        app.mapManager.m_IsLockInputMenuOpen = true;
        Drag(new Vector2(960, 540), new Vector2(860, 490));
        Input.SetKey(KeyCode.Mouse0, false);
        app.mapManager.m_IsLockInputMenuOpen = false;
        // Loading the opening battle data again also blocks camera drags.
        app.combatManager.LoadOpenningBattleData();
        Drag(new Vector2(960, 540), new Vector2(860, 490));
        // The camera is still at its start after all three drags, so none of them moved it.
        AssertNear(new Vector3(0, 0, -1000), CameraPos());
    }

    [Fact]
    public void AStar_NoPathWhenTheEndIsWalledIn()
    {
        MapManager map = StartApp().mapManager;
        map.CreateMap();
        // Walls off the four grid neighbours of (5,5).
        foreach (int[] wall in new[] { new[] { 4, 5 }, new[] { 6, 5 }, new[] { 5, 4 }, new[] { 5, 6 } })
        {
            map.GetTile((uint)wall[0], (uint)wall[1]).m_Walkable = false;
        }
        // With true the end cannot be reached and no path nodes are left.
        Assert.False(map.AStarFindPath(0, 0, 5, 5, true));
        Assert.Empty(map.GetPathNodes());
        Assert.True(map.AStarFindPath(0, 0, 5, 5, false));
        // Eleven nodes is the grid distance of 5 + 5 plus one.
        Assert.Equal(11, map.GetPathNodes().Count);
        map.CalcuDirection();
        // After CalcuDirection the final node has no direction.
        Assert.Equal(eDirection.INVALID_DIR, map.GetPathNodes()[10].dir);
        // A coordinate equal to MAP_SIZE is off the map, so GetTile returns null.
        Assert.Null(map.GetTile(0, MapManager.MAP_SIZE));
    }
}

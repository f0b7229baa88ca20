/*
 * Drives the fight scene's camera every frame. When two touches move, the camera zooms around
 * their midpoint and pans with it. With fewer touches, the mouse button drags the camera, a
 * release flings it with an eased tween, and the scroll wheel zooms around the cursor. begin
 * caches the map and combat managers, sets zoom to 0.5, saves game data and marks the role as
 * attacking; update reads combatManager, so begin must run first. All camera input is gated on
 * combat being in progress and no lock or cast being active, but the Enter keys are handled
 * outside that gate.
 */
using UnityEngine;
using System.Collections.Generic;
using GameFramework;
//===========
// FightState狀態
//===========
public class FightState : SceneState
{
    private MapManager mapManager;
    private CombatManager combatManager;
    /// <summary>
    /// Screen point where the current drag began, paired with mouseDownCameraPosition: the mouse
    /// drag places the camera relative to this origin instead of adding up per-frame deltas.
    /// </summary>
    private int mouseDownX;
    private int mouseDownY;
    private Vector3 mouseDownCameraPosition;
    /// <summary>
    /// True while the left button is held; the release fling needs it true together with
    /// m_IsCameraBeginMove and m_IsCameraZooming false.
    /// </summary>
    private bool m_IsCameraMoving;
    private bool m_IsCameraBeginMove;
    private bool m_IsCameraZooming;
    /// <summary>
    /// Latest pointer sample and the time it was taken; on release the fling speed is the pointer
    /// movement since this sample.
    /// </summary>
    private int mouseHoldX;
    private int mouseHoldY;
    private float lastMouseHoldTime;
    /// <summary>
    /// Pinch midpoint and finger distance from the previous pinch frame; they are only read once
    /// m_IsCameraZooming is already true.
    /// </summary>
    private Vector2 lastTouchCenter;
    private float lastTouchDist;
    private bool isGMMode;
	
    public FightState(string name, string sceneName, GameApplication gameApplication)
        : base(name, sceneName, gameApplication)
    {       
    }

	//=============
	//	IsCameraMoving
	//=============
    public bool IsCameraMoving
    {
        get { return m_IsCameraMoving; }
    }

	//=============
	//	getRequireMusics
	//=============
    protected override List<string> getRequireMusics()
    {
        return null;
    }

	//=============
	//	suspend
	//=============
	public override void suspend () 
	{
		Debug.Log ("FightState.suspend");
		base.suspend();
	}
	//=============
	//	resume
	//=============
	public override void resume () 
	{
		Debug.Log ("FightState.resume");
		base.resume();
	}
	public override void begin()
	{
		// These cached managers are dereferenced in update, which would throw if update ran before
		// begin.
		mapManager = Project2App.instance.mapManager;
        combatManager = Project2App.instance.combatManager;

		
		// 目前主畫面的Zoomfactor
		Project2App.instance.dalvitix2DSystem.GetMainCamera().ZoomFactor = 0.5f;

		Project2App.instance.m_GameDataManager.SaveData();

		// Sets the current role's temporary game state to attacking, looked up by its roleDBID.
		Project2App.instance.roleSystem.SetTemp_GameState(Project2App.instance.roleSystem.GetRoleData().roleDBID,ENUM_RoleGameState.ENUM_RoleGameState_Attack);
		//---init tk2d objects
		Project2App.Inittk2dUIAudioManager();
		
	}

	public override void update()
	{
        // Pointer position truncated to whole pixels; the mouse drag math below works entirely in
        // int pixel offsets.
        int mouseX = (int)Input.mousePosition.x;
        int mouseY = (int)Input.mousePosition.y;		
        // Camera input runs only when every condition holds; GetCombatData is tested for null
        // before its state is read, and && short-circuits, so that order must be kept.
        if (    !Project2App.instance.dalvitix2DSystem.m_LockMainCamera 
            && !Project2App.instance.mapManager.IsLockInputMenuOpen() 
            && !combatManager.IsGodPowerCasting()
            && !combatManager.IsTacticalCasting()
            && !GUIHUDFight.instance.IsOnEatInputCollider()            
            && Project2App.instance.combatManager.GetCombatData()!=null
            && Project2App.instance.combatManager.GetCombatData().state!=ENUM_CombatState.ENUM_CombatState_End
            && Project2App.instance.combatManager.GetCombatData().state!=ENUM_CombatState.ENUM_CombatState_OpenningBattle
           )
		{
            // 行動裝置
            if (Input.touchCount == 2)
            {
                // Pinching needs both touches in the Moved phase in the same frame; if either
                // finger is stationary, zoom and the stored last values stay unchanged for that
                // frame.
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    if (Input.GetTouch(1).phase == TouchPhase.Moved)
                    {

                        // 兩指縮放拖曳
                        Touch t = Input.GetTouch(0);
                        Touch t2 = Input.GetTouch(1);


                        // 計算兩指之間的距離
                        float dist = Vector2.Distance(t.position, t2.position);

                        // 取得兩指的中心點
                        Vector2 pos = (t.position + t2.position) / 2;
                        // On the first pinch frame m_IsCameraZooming is still false, so nothing
                        // moves and only lastTouchDist and lastTouchCenter are stored, which
                        // avoids a jump from stale values.
                        if (m_IsCameraZooming == true)
                        {


                            // 計算兩指距離的變化量
                            float factor = dist - lastTouchDist;

                            // 移動之前先取得兩指中心世界座標位置
                            Vector3 sp = Project2App.instance.dalvitix2DSystem.GetMainCamera().camera.ScreenToWorldPoint(pos);


                            // 設定鏡頭移動的跳動量
                            factor = factor * 0.003f;

                            // 設定鏡頭目前倍率
                            float ZoomFactorSet = 1.0f / Project2App.instance.dalvitix2DSystem.GetMainCamera().ZoomFactor;

                            // 設定滑動量依照目前鏡頭倍率進行對照
                            factor = factor * ZoomFactorSet;

                            // 設定解析度與基礎Android解析度1920之間的修正比
                            float ResolutionRatioSet = 1.0f / Project2App.instance.dalvitix2DSystem.ResolutionRatio;

                            // 設定滑動量依照解析度比例進行修正
                            factor = factor * ResolutionRatioSet;

                            Project2App.instance.dalvitix2DSystem.GetMainCamera().ZoomFactor = Project2App.instance.dalvitix2DSystem.GetMainCamera().ZoomFactor + factor;

                            // Pinch zoom is clamped to the range 0.5 to 1.5.
                            if (Project2App.instance.dalvitix2DSystem.GetMainCamera().ZoomFactor > 1.5f)
                            {
                                Project2App.instance.dalvitix2DSystem.GetMainCamera().ZoomFactor = 1.5f;
                            }
                            else if (Project2App.instance.dalvitix2DSystem.GetMainCamera().ZoomFactor < 0.5f)
                            {
                                Project2App.instance.dalvitix2DSystem.GetMainCamera().ZoomFactor = 0.5f;
                            }

                            // The matrix must be updated before the second ScreenToWorldPoint, or
                            // spo would equal sp and the zoom would not stay anchored on the
                            // midpoint.
                            Project2App.instance.dalvitix2DSystem.GetMainCamera().UpdateCameraMatrix();

                            // 變更之後再取得兩指中心世界座標位置
                            Vector3 spo = Project2App.instance.dalvitix2DSystem.GetMainCamera().camera.ScreenToWorldPoint(pos);

                            // 修正鏡頭座標
                            Vector3 correctionSp = spo - sp;
                            // Moving the camera back by the shift keeps the world point under the
                            // finger midpoint in place, so the zoom centres on the fingers.
                            Project2App.instance.dalvitix2DSystem.GetMainCameraObject().transform.position = Project2App.instance.dalvitix2DSystem.GetMainCameraObject().transform.position - correctionSp;
                            // Clearing this flag stops a pinch from later firing the mouse-release
                            // fling.
                            m_IsCameraMoving = false;
                            // 兩指拖曳
                            if (Vector2.Distance(lastTouchCenter, pos) > 5.0f)
                            {
                                int deltaX = (int)(lastTouchCenter.x - pos.x);
                                int deltaY = (int)(lastTouchCenter.y - pos.y);

                                // The same zoom and resolution scaling as the zoom step, with an
                                // int truncation after each multiply.
                                deltaX = (int)(deltaX * ZoomFactorSet);
                                deltaY = (int)(deltaY * ZoomFactorSet);

                                deltaX = (int)(deltaX * ResolutionRatioSet);
                                deltaY = (int)(deltaY * ResolutionRatioSet);

                                // Camera bounds scale with this factor: x stays within -1200..1470
                                // times it and y within -230..1800 times it; all the clamps below
                                // use the same limits.
                                float cameraPosCorrFactor = Dalvitix2DUtility.GetCameraPosCorrFactor(Project2App.instance.dalvitix2DSystem.GetMainCamera().ZoomFactor);

                                float newX = Project2App.instance.dalvitix2DSystem.GetMainCameraObject().transform.position.x + deltaX;
                                if (newX > 1470 * cameraPosCorrFactor)
                                {
                                    newX = 1470 * cameraPosCorrFactor;
                                }
                                else if (newX < -1200 * cameraPosCorrFactor)
                                {
                                    newX = -1200 * cameraPosCorrFactor;
                                }

                                float newY = Project2App.instance.dalvitix2DSystem.GetMainCameraObject().transform.position.y + deltaY;
                                if (newY > 1800 * cameraPosCorrFactor)
                                {
                                    newY = 1800 * cameraPosCorrFactor;
                                }
								else if (newY < -230 * cameraPosCorrFactor)
                                {
									newY = -230 * cameraPosCorrFactor;
                                }

                                // This path keeps the camera's current z, while the mouse paths
                                // below force z to -1000.
                                Project2App.instance.dalvitix2DSystem.GetMainCameraObject().transform.position = new Vector3(newX, newY,Project2App.instance.dalvitix2DSystem.GetMainCameraObject().transform.position.z);
                            }

                        }

                        m_IsCameraZooming = true;
                        
                        lastTouchDist = dist;
                        lastTouchCenter = pos;

                    }
                }
                // When either finger lifts, the remaining finger's position becomes the new drag
                // origin and hold sample, any tween is stopped and zooming ends, so the next
                // single-pointer drag starts from that finger instead of the old origin.
                if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(1).phase == TouchPhase.Ended)
                {
                    // 另一根手指紀錄起始點
                    mouseDownCameraPosition = Project2App.instance.dalvitix2DSystem.GetMainCameraObject().transform.position;
                    // If touch 0 ended, touch 1 is the finger still down; otherwise touch 0 is
                    // used. If both ended in the same frame, touch 1's position is taken.
                    if (Input.GetTouch(0).phase == TouchPhase.Ended)
                    {
                        mouseDownX = (int)Input.GetTouch(1).position.x;
                        mouseDownY = (int)Input.GetTouch(1).position.y;
                    }
                    else
                    {
                        mouseDownX = (int)Input.GetTouch(0).position.x;
                        mouseDownY = (int)Input.GetTouch(0).position.y;
                    }

                    // 本次拖曳起始點
                    iTween.Stop(Project2App.instance.dalvitix2DSystem.GetMainCameraObject());
                    if (Input.GetTouch(0).phase == TouchPhase.Ended)
                    {
                        mouseHoldX = (int)Input.GetTouch(1).position.x;
                        mouseHoldY = (int)Input.GetTouch(1).position.y;
                    }
                    else
                    {
                        mouseHoldX = (int)Input.GetTouch(0).position.x;
                        mouseHoldY = (int)Input.GetTouch(0).position.y;
                    }
                    lastMouseHoldTime = Time.time;

                    // 拖曳開始
                    m_IsCameraBeginMove = true;

                    // 縮放結束
                    m_IsCameraZooming = false;

                }
            }
            // 電腦版
            else if (Input.touchCount < 2)
            {


                // On press the camera position and pointer become the drag origin, and the running
                // fling tween is stopped so it does not fight the drag.
                if (Input.GetKeyDown(KeyCode.Mouse0))
                {
                    // 畫面拖曳起始點
                    mouseDownCameraPosition = Project2App.instance.dalvitix2DSystem.GetMainCameraObject().transform.position;
                    mouseDownX = mouseX;
                    mouseDownY = mouseY;

                    // 本次拖曳起始點
                    iTween.Stop(Project2App.instance.dalvitix2DSystem.GetMainCameraObject());
                    mouseHoldX = mouseX;
                    mouseHoldY = mouseY;
                    lastMouseHoldTime = Time.time;

                    // 拖曳開始
                    m_IsCameraBeginMove = true;

                    // 縮放結束
                    m_IsCameraZooming = false;
                }

                

                // 滑鼠左鍵按下
                if (Input.GetKey(KeyCode.Mouse0))
                {
                    // Dragging starts 0.05 s after the press (lastMouseHoldTime); only mouseHoldX/Y
                    // are refreshed here, not lastMouseHoldTime, so it then runs every frame.
                    if (Time.time - lastMouseHoldTime > 0.05f)
                    {
                        // If a pinch was still flagged, the drag origin is moved to the current
                        // pointer; without this the camera would jump by the offset built up
                        // before the pinch.
                        if (m_IsCameraZooming == true)
                        {
                            //由縮放切換回拖曳
                            mouseDownCameraPosition = Project2App.instance.dalvitix2DSystem.GetMainCameraObject().transform.position;
                            mouseDownX = mouseX;
                            mouseDownY = mouseY;

                            // 本次拖曳起始點
                            iTween.Stop(Project2App.instance.dalvitix2DSystem.GetMainCameraObject());
                            mouseHoldX = mouseX;
                            mouseHoldY = mouseY;
                            lastMouseHoldTime = Time.time;

                            // 拖曳開始
                            m_IsCameraBeginMove = true;

                            // 縮放結束
                            m_IsCameraZooming = false;
                        }
                        // 實得得變動XY
                        int deltaX = mouseX - mouseDownX;
                        // Offsets run from the press point, not the previous frame, so each frame
                        // places the camera absolutely relative to mouseDownCameraPosition.
                        int deltaY = mouseY - mouseDownY;

                        // 設定鏡頭目前倍率
                        float ZoomFactorSet = 1.0f / Project2App.instance.dalvitix2DSystem.GetMainCamera().ZoomFactor;

                        // 設定滑動量依照目前鏡頭倍率進行對照
                        deltaX = (int)(deltaX * ZoomFactorSet);
                        // Example: a 100 px drag at ZoomFactor 0.5 and ResolutionRatio 1 becomes
                        // 200 world units; a lower ZoomFactor makes the same drag move further.
                        deltaY = (int)(deltaY * ZoomFactorSet);

                        // 設定解析度與基礎Android解析度1920之間的修正比
                        float ResolutionRatioSet = 1.0f / Project2App.instance.dalvitix2DSystem.ResolutionRatio;

                        // 設定滑動量依照解析度比例進行修正
                        deltaX = (int)(deltaX * ResolutionRatioSet);
                        // Each int cast truncates toward zero, so a 1 px drag at ZoomFactor 1.5
                        // gives 0.67, which becomes 0 and does not move the camera.
                        deltaY = (int)(deltaY * ResolutionRatioSet);

                        float cameraPosCorrFactor = Dalvitix2DUtility.GetCameraPosCorrFactor(Project2App.instance.dalvitix2DSystem.GetMainCamera().ZoomFactor);
                        
                        // The offset is subtracted, so the camera moves against the pointer and
                        // the map appears to follow it.
                        float newX = mouseDownCameraPosition.x - deltaX;
                        if (newX > 1470 * cameraPosCorrFactor)
                        {
                            newX = 1470 * cameraPosCorrFactor;
                        }
                        else if (newX < -1200 * cameraPosCorrFactor)
                        {
                            newX = -1200 * cameraPosCorrFactor;
                        }

                        float newY = mouseDownCameraPosition.y - deltaY;
                        if (newY > 1800 * cameraPosCorrFactor)
                        {
                            newY = 1800 * cameraPosCorrFactor;
                        }
						else if (newY < -230 * cameraPosCorrFactor)
                        {
							newY = -230 * cameraPosCorrFactor;
                        }

                        // 滑鼠拖曳
                        Project2App.instance.dalvitix2DSystem.GetMainCameraObject().transform.position = new Vector3(newX, newY, -1000.0f);

                        //再次累積
                        mouseHoldX = mouseX;
                        // Refreshed on every dragging frame, so the fling on release measures only
                        // the movement since the last dragging frame.
                        mouseHoldY = mouseY;
                    }

                    // Set even during the first 0.05 s, so a quick click still counts as moving
                    // when the release is checked.
                    m_IsCameraMoving = true;
                }
                //滑鼠左鍵放開
                if (m_IsCameraMoving == true && Input.GetKeyUp(KeyCode.Mouse0) && m_IsCameraBeginMove == true && m_IsCameraZooming == false)
                {
                    // A fling needs more than 0.05 s since lastMouseHoldTime; otherwise only the
                    // flags below are reset.
                    if (Time.time - lastMouseHoldTime > 0.05f)
                    {
                        // 實得得變動XY
                        int deltaX = (mouseX - mouseHoldX) * 2;
                        int deltaY = (mouseY - mouseHoldY) * 2;

                        // 設定鏡頭目前倍率
                        float ZoomFactorSet = 1.0f / Project2App.instance.dalvitix2DSystem.GetMainCamera().ZoomFactor;

                        // 設定滑動量依照目前鏡頭倍率進行對照
                        deltaX = (int)(deltaX * ZoomFactorSet);
                        deltaY = (int)(deltaY * ZoomFactorSet);

                        // 設定解析度與基礎Android解析度1920之間的修正比
                        float ResolutionRatioSet = 1.0f / Project2App.instance.dalvitix2DSystem.ResolutionRatio;

                        // 設定滑動量依照解析度比例進行修正
                        deltaX = (int)(deltaX * ResolutionRatioSet);
                        deltaY = (int)(deltaY * ResolutionRatioSet);

						
                        float cameraPosCorrFactor = Dalvitix2DUtility.GetCameraPosCorrFactor(Project2App.instance.dalvitix2DSystem.GetMainCamera().ZoomFactor);
						
                        // The fling target is measured from where the camera is now, not from the
                        // drag origin.
                        float newX = Project2App.instance.dalvitix2DSystem.GetMainCameraObject().transform.position.x - deltaX;
						// Fling targets use bounds 200 times the factor tighter on every side: x
						// within -1000..1270 and y within -30..1600, each times the factor.
						if (newX > 1470 * cameraPosCorrFactor - 200 * cameraPosCorrFactor)
                        {
							newX = 1470 * cameraPosCorrFactor - 200 * cameraPosCorrFactor;
                        }
						else if (newX < -1200 * cameraPosCorrFactor + 200 * cameraPosCorrFactor)
                        {
							newX = -1200 * cameraPosCorrFactor + 200 * cameraPosCorrFactor;
                        }

                        float newY = Project2App.instance.dalvitix2DSystem.GetMainCameraObject().transform.position.y - deltaY;

						
                        if (newY > 1800 * cameraPosCorrFactor - 200 * cameraPosCorrFactor)
                        {
							newY = 1800 * cameraPosCorrFactor - 200 * cameraPosCorrFactor;
                        }
						else if (newY < -230 * cameraPosCorrFactor + 200 * cameraPosCorrFactor)
                        {
							newY = -230 * cameraPosCorrFactor + 200 * cameraPosCorrFactor;
                        }                        
						// iTween eases the camera to the target over 0.5 s; the next press or
						// touch release stops it with iTween.Stop.
						iTween.MoveTo(Project2App.instance.dalvitix2DSystem.GetMainCameraObject(), iTween.Hash("name", "MoveCamera", "x", newX, "y", newY, "time", 0.5f, "easetype", iTween.EaseType.easeOutCirc));
                    }
                    // Both flags are reset whether or not the fling ran.
                    m_IsCameraMoving = false;                   
                    m_IsCameraBeginMove = false;
                }

                // 滑鼠滾輪縮放
                if (Input.GetAxis("Mouse ScrollWheel") > 0)
                {
                    Vector3 sp = Project2App.instance.dalvitix2DSystem.GetMainCamera().camera.ScreenToWorldPoint(Input.mousePosition);
                    if (Project2App.instance.dalvitix2DSystem.GetMainCamera().ZoomFactor < 1.5f)
                    {
                        Project2App.instance.dalvitix2DSystem.GetMainCamera().ZoomFactor = Project2App.instance.dalvitix2DSystem.GetMainCamera().ZoomFactor + 0.1f;
                    }
                    // The matrix must be updated before the second ScreenToWorldPoint so that the
                    // correction sees the new zoom.
                    Project2App.instance.dalvitix2DSystem.GetMainCamera().UpdateCameraMatrix();

                    Vector3 spo = Project2App.instance.dalvitix2DSystem.GetMainCamera().camera.ScreenToWorldPoint(Input.mousePosition);
                    Vector3 correctionSp = spo - sp;
                    Vector3 newPosition = Project2App.instance.dalvitix2DSystem.GetMainCameraObject().transform.position - correctionSp;
                    float cameraPosCorrFactor = Dalvitix2DUtility.GetCameraPosCorrFactor(Project2App.instance.dalvitix2DSystem.GetMainCamera().ZoomFactor);
                    float newX = newPosition.x;
                    if (newX > 1470 * cameraPosCorrFactor)
                    {
                        newX = 1470 * cameraPosCorrFactor;
                    }
                    else if (newX < -1200 * cameraPosCorrFactor)
                    {
                        newX = -1200 * cameraPosCorrFactor;
                    }

                    float newY = newPosition.y;
                    if (newY > 1800 * cameraPosCorrFactor)
                    {
                        newY = 1800 * cameraPosCorrFactor;
                    }
					else if (newY < -230 * cameraPosCorrFactor)
                    {
						newY = -230 * cameraPosCorrFactor;
                    }
                    Project2App.instance.dalvitix2DSystem.GetMainCameraObject().transform.position = new Vector3(newX, newY, -1000.0f);                    
                }
                // Scrolling down mirrors the scroll-up case, taking 0.1 off while ZoomFactor is
                // above 0.5.
                if (Input.GetAxis("Mouse ScrollWheel") < 0)
                {
                    Vector3 sp = Project2App.instance.dalvitix2DSystem.GetMainCamera().camera.ScreenToWorldPoint(Input.mousePosition);
                    if (Project2App.instance.dalvitix2DSystem.GetMainCamera().ZoomFactor > 0.5f)
                    {
                        Project2App.instance.dalvitix2DSystem.GetMainCamera().ZoomFactor = Project2App.instance.dalvitix2DSystem.GetMainCamera().ZoomFactor - 0.1f;
                    }
                    Project2App.instance.dalvitix2DSystem.GetMainCamera().UpdateCameraMatrix();

                    Vector3 spo = Project2App.instance.dalvitix2DSystem.GetMainCamera().camera.ScreenToWorldPoint(Input.mousePosition);
                    Vector3 correctionSp = spo - sp;
                    Vector3 newPosition = Project2App.instance.dalvitix2DSystem.GetMainCameraObject().transform.position - correctionSp;
                    float cameraPosCorrFactor = Dalvitix2DUtility.GetCameraPosCorrFactor(Project2App.instance.dalvitix2DSystem.GetMainCamera().ZoomFactor);
                    float newX = newPosition.x;
                    if (newX > 1470 * cameraPosCorrFactor)
                    {
                        newX = 1470 * cameraPosCorrFactor;
                    }
                    else if (newX < -1200 * cameraPosCorrFactor)
                    {
                        newX = -1200 * cameraPosCorrFactor;
                    }

                    float newY = newPosition.y;
                    if (newY > 1800 * cameraPosCorrFactor)
                    {
                        newY = 1800 * cameraPosCorrFactor;
                    }
					else if (newY < -230 * cameraPosCorrFactor)
                    {
						newY = -230 * cameraPosCorrFactor;
                    }
                    Project2App.instance.dalvitix2DSystem.GetMainCameraObject().transform.position = new Vector3(newX, newY, -1000.0f);
                }
            }
		}
        // Handled outside the input gate. The command window opens and its text input gets focus
        // only when the window is inactive, but isGMMode toggles on every press.
        if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
        {
            if (!GUIGMCommand.instance.gameObject.activeSelf)
            {
                GUIGMCommand.instance.Open();
                GUIGMCommand.instance.m_TextInput.SetFocus();
            }
            isGMMode = !isGMMode;
        }
	}
	public override void end() 
	{
		base.end();
	}
	
}

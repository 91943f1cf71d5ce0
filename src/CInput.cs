/*
 * Turns the frame's UI button states and raw Unity touches into per-control touch records, one
 * cTouch slot for each e_Touch value, held in a dictionary. Update must be called once per frame.
 * It loads the button pressed flags into the slots, clears the click flags, then walks the
 * touches. A finger whose touch begins on a button that has just become pressed is bound to that
 * button's slot, and any other finger is bound to the screen slot. Later phases find the slot
 * again by finger ID. The many get/set pairs read or write one cTouch field, either by slot key or
 * by finger ID; a lookup that finds no slot does nothing or returns a default.
 */
using UnityEngine;
using System.Collections.Generic;

public class CInput {

    //------------------------------------------------------------------------------------------//
    // enum.
    //------------------------------------------------------------------------------------------//
    public enum e_Touch  {
        /// <summary>
        /// Order matters: the touch-begin loop and the constructor turn integers into keys by
        /// offsetting from move, so values must stay contiguous from move.
        /// </summary>
        move,       
        attack,     
        roll,       
        skill,      
        skill2,     
        skill3,     
        autoFire0,  
        autoFire1,  
        buttonChat, 
        buttonOption,
        /// <summary>
        /// Fallback slot for a finger that does not start on a newly pressed button; the
        /// touch-begin loop scans only the values below this one.
        /// </summary>
        screen,     
        /// <summary>
        /// Count sentinel used as the loop bound; no slot exists for it.
        /// </summary>
        max,        
    };
	/// <summary>
	/// Only deerHunter, deerHunter_Press and warmingUp change behaviour here: DeltaPosition and
	/// IsCanScreen then use the screen slot alone instead of screen plus attack.
	/// </summary>
	public enum e_JoypadType {
		none			,
        normal		    ,
        targetCenter    ,
        targetFreeze    ,
        screenDragPossible,
        fast            ,
        deerHunter      ,
        deerHunter_Press,
        movingShot      ,
        warmingUp       ,
        F               ,
    }
    public enum e_MoveControl {//移动摇杆定位方式
        normal   ,
        drag,
    }
    public enum e_AutoFire
    {
        none          = 0,
        autoFire    ,
        autoTarget  ,
    }

    //------------------------------------------------------------------------------------------//
    // definition.
    //------------------------------------------------------------------------------------------//
    public class cTouch {
        /// <summary>
        /// Key of the dictionary entry this record sits under, set once in the constructor.
        /// </summary>
        public e_Touch eTourch  ;
        /// <summary>
        /// ID of the finger bound to this slot, or -1 when none is; finger-based lookups match on
        /// this value.
        /// </summary>
        public int    iFingerID = -1;
        /// <summary>
        /// Set true when a finger is bound in the Began phase and false when it ends or is
        /// cancelled.
        /// </summary>
        public bool   bMovingStart;
        /// <summary>
        /// Becomes true once the finger has drifted more than 10 units from its start position, and
        /// stays true until release.
        /// </summary>
        public bool   bMoving   ;
        public Vector2 v2StartPosition; // 맨 처음 누른 곳의 위치
        public Vector2 v2MovePosition ; // 지속적으로 옮기는 중의 위치
        public Vector2 v2PrevMovePosition ; // 이전에 옮겼을 때의 위치
        public Vector2 v2DeltaPosition; // 누른 손가락의 이동 정도
        public float fStartTime;        // 누르기 시작한 시간
        public float fEndTime  ;        // 누르기 끝낸 시간
        public bool  bPrevInput;        // 이전에 입력이 있었는가
        /// <summary>
        /// Filled from the UI each frame for the ten button slots; copied into bPrevInput at the
        /// end of UpdateTouchInput, so the pair marks a fresh press.
        /// </summary>
        public bool  bInput    ;        // 입력이 있었는가
        /// <summary>
        /// True only between the release of a finger that never counted as moving and the start of
        /// the next Update, which clears every click flag.
        /// </summary>
        public bool  bClick    ;

    }

    //------------------------------------------------------------------------------------------//
    // variable.
    //------------------------------------------------------------------------------------------//
    private Dictionary<e_Touch,cTouch> m_dicTouch = new Dictionary<e_Touch, cTouch>();
    /// <summary>
    /// Scratch holder for the slot found by the latest accessor call; every accessor overwrites it,
    /// so it carries nothing between calls.
    /// </summary>
    private CInput.cTouch m_pTouch;
    /// <summary>
    /// Reset at the start of each UpdateTouchInput and set when any touch begins in that frame.
    /// </summary>
    private bool m_bTouch = false;
    /// <summary>
    /// True if the A or S key or joystick button 0 went down this frame, or a touch began this
    /// frame; the setter writes only the touch flag, which the next Update resets.
    /// </summary>
    public bool eventTouch {
        get {
            return false == UnityEngine.Input.GetKeyDown(KeyCode.A) && false == UnityEngine.Input.GetKeyDown(KeyCode.S) && false == m_bTouch && false == UnityEngine.Input.GetKeyDown("joystick button 0") ? false : true;
        }
        set {
            m_bTouch = value;
        }
    }
    /// <summary>
    /// Same test and setter as eventTouch.
    /// </summary>
    public bool Touch {   get { return false == UnityEngine.Input.GetKeyDown(KeyCode.A) && false == UnityEngine.Input.GetKeyDown(KeyCode.S) && false == m_bTouch && false == UnityEngine.Input.GetKeyDown("joystick button 0") ? false : true; } set { m_bTouch = value; } }
    private e_JoypadType m_eJoypadType = e_JoypadType.normal;
    private e_JoypadType m_eJoypadTypePrev;
    /// <summary>
    /// Starts in drag mode; nothing in this class reads it apart from its accessor.
    /// </summary>
    e_MoveControl       m_eMoveControl = CInput.e_MoveControl.drag;
    e_AutoFire          m_eAutoFire = e_AutoFire.none;

    //------------------------------------------------------------------------------------------//
    // constructor & destructor.
    //------------------------------------------------------------------------------------------//
    public CInput() {
        // Builds one slot for each e_Touch value from move up to but not including max, eleven in
        // all, each with no finger bound.
        lock(m_dicTouch) {
			for( int I = 0; I < (int)e_Touch.max; I++ ) {
				CInput.cTouch pTouch = new CInput.cTouch();
                pTouch.eTourch = (e_Touch)((int)e_Touch.move + I);
                pTouch.iFingerID = -1;
                m_dicTouch.Add((e_Touch)((int)e_Touch.move + I), pTouch);
			}
        }
    }

    //------------------------------------------------------------------------------------------//
    // function.
    //------------------------------------------------------------------------------------------//
 	void Start () {
	}

    /// <summary>
    /// Must run once per frame before other code reads the slots, since click flags and the begin
    /// test depend on this frame's pass.
    /// </summary>
    public void Update() {
        UpdateTouchInput();
    }

    // UI에 input 이벤트를 초기화 한다.
    void UpdateTouchInput() {
        // Cleared first so the touch flag reports only touches that began during this call.
        m_bTouch = false;
        // Button states come from the UI held by the sound control; if that control, its UI, or
        // the game-play scene is missing, the ten button slots keep their last bInput values.
        CSoundControl pSoundControl = (CSoundControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SOUND_CONTROL);
        if (null != pSoundControl) {
            if (null != pSoundControl.pUI) {
                if (pSoundControl.pUI.strThisScene == CDefine.strSceneGamePlay) {
                    SetTouchInput(CInput.e_Touch.move, pSoundControl.pUI.GetUIButtonPressed("Joystick_move"));
                    SetTouchInput(CInput.e_Touch.attack, pSoundControl.pUI.GetUIButtonPressed("Joystick_attack0"));
                    SetTouchInput(CInput.e_Touch.roll, pSoundControl.pUI.GetUIButtonPressed("btt_attack1_set"));
                    SetTouchInput(CInput.e_Touch.skill, pSoundControl.pUI.GetUIButtonPressed("btt_skill_set0"));
                    SetTouchInput(CInput.e_Touch.skill2, pSoundControl.pUI.GetUIButtonPressed("btt_skill_set1"));
                    SetTouchInput(CInput.e_Touch.skill3, pSoundControl.pUI.GetUIButtonPressed("btt_skill_set2"));
                    SetTouchInput(CInput.e_Touch.autoFire0, pSoundControl.pUI.GetUIButtonPressed("btt_auto_fire0_set"));
                    SetTouchInput(CInput.e_Touch.autoFire1, pSoundControl.pUI.GetUIButtonPressed("btt_auto_fire1_set"));
                    SetTouchInput(CInput.e_Touch.buttonChat, pSoundControl.pUI.GetUIButtonPressed("Btt_chat"));
                    SetTouchInput(CInput.e_Touch.buttonOption, pSoundControl.pUI.GetUIButtonPressed("Btt_option"));
                }
            }
        }

        // Clicks last a single Update: cleared here before the touch loop may set new ones on
        // release.
        lock (m_dicTouch) {
            foreach (e_Touch eTouch in m_dicTouch.Keys)
            {
                m_dicTouch[eTouch].bClick = false;
            }
        }

        // Each touch is handled by its phase; Moved, Ended, Canceled and Stationary find their
        // slot by finger ID, so a finger never bound in Began changes nothing.
        for( int I = 0; I < UnityEngine.Input.touchCount; I++ ) {
			Touch pTouch = UnityEngine.Input.GetTouch( I );
			switch( pTouch.phase ) {
                // A new finger is matched to the first button slot, in enum order, whose input is
                // true now but was false last frame, meaning the button became pressed this frame.
                case TouchPhase.Began: {
                    m_bTouch = true;
                    bool bInput = false;
					// Runs from move up to but not including screen; bPrevInput still holds last
					// frame's value here because it is refreshed only after this loop.
					for( int J = 0; J < (int)e_Touch.screen; J++ ) {
						if( GetTouchPrevInput((e_Touch)((int)e_Touch.move + J)) == false &&
							GetTouchInput((e_Touch)((int)e_Touch.move + J)) == true ) {
							
							SetTouchMovingStart((e_Touch)((int)e_Touch.move + J), true );
							SetTouchFingerID( (e_Touch)((int)e_Touch.move + J), pTouch.fingerId);
							SetTouchPrevMovePosition( (e_Touch)((int)e_Touch.move + J), pTouch.position );
							SetTouchMovePosition( (e_Touch)((int)e_Touch.move + J), pTouch.position );
							SetTouchStartPosition( (e_Touch)((int)e_Touch.move + J), pTouch.position );
							SetTouchDeltaPosition( (e_Touch)((int)e_Touch.move + J), Vector2.zero );
							SetTouchStartTime( (e_Touch)((int)e_Touch.move + J), Time.time );
							
							bInput = true;							
							break;
						}
					}
                    // No button became pressed for this finger, so it is bound to the screen slot,
                    // replacing any finger bound there before.
                    if( bInput == false ) {
						{
                            SetTouchMovingStart(e_Touch.screen, true);
                            SetTouchFingerID(e_Touch.screen, pTouch.fingerId);
                            SetTouchPrevMovePosition(e_Touch.screen, pTouch.position);
                            SetTouchMovePosition(e_Touch.screen, pTouch.position );
                            SetTouchStartPosition(e_Touch.screen, pTouch.position );
                            SetTouchDeltaPosition(e_Touch.screen, Vector2.zero );
                            SetTouchStartTime(e_Touch.screen, Time.time );
                        }
					}
				}
				break;
                // Move position shifts into the previous position before the new one is stored, so
                // the delta is the step made since the last Moved event.
                case TouchPhase.Moved: {
                    // 이전 이동 위치.
                    SetTouchPrevMovePosition(pTouch.fingerId, GetTouchMovePosition(pTouch.fingerId));


                    // 이동한 위치.
					SetTouchMovePosition(pTouch.fingerId, pTouch.position );

					// For example, a previous position of (100,100) and a new one of (103,96) give
					// a delta of (3,-4).
					SetTouchDeltaPosition(pTouch.fingerId, GetTouchMovePosition(pTouch.fingerId) - GetTouchPrevMovePosition(pTouch.fingerId) );

                    // 지금 이동한 위치가 이동이 아니라 우연히 10보다 작다면, 처음 누를 때 부터 이동한 곳이 10보다 큰지 검사한다.
					if( 10.0f < Vector2.Distance( GetTouchStartPosition(pTouch.fingerId), GetTouchMovePosition(pTouch.fingerId) ) ) {
						// Measured from the start position, not the last step: a start of
						// (100,100) and a position of (106,108) is exactly 10 and does not count,
						// while (107,108) is about 10.63 and does.
						SetTouchMoving(pTouch.fingerId, true );
					}
				}
				break;
                // Ended and Canceled share this cleanup.
                case TouchPhase.Ended:
                case TouchPhase.Canceled: {
                    // These reads and writes must happen before the finger ID is cleared last below.
                    // After that, the finger no longer finds its slot.
                    if (false == GetTouchMoving(pTouch.fingerId)) {
                        // A release that never crossed the 10 unit threshold counts as a click.
                        SetTouchClick(pTouch.fingerId, true);
                    }


					SetTouchMovingStart(pTouch.fingerId, false );
					SetTouchMoving(pTouch.fingerId, false );
					SetTouchStartTime( pTouch.fingerId, 0.0f );
					SetTouchEndTime( pTouch.fingerId, Time.time );
					SetTouchDeltaPosition( pTouch.fingerId, Vector2.zero );
					SetTouchFingerID( pTouch.fingerId, -1);
				}
				break;
                // A finger that held still this frame reports zero motion.
                case TouchPhase.Stationary: {
					SetTouchDeltaPosition( pTouch.fingerId, Vector2.zero );
				}
				break;
			}
		}

        // Stores this frame's button states as previous, so next frame's begin test sees only new
        // presses; it uses the same scene check as the loading step above.
        if (null != pSoundControl) {
            if (null != pSoundControl.pUI) {
                if (pSoundControl.pUI.strThisScene == CDefine.strSceneGamePlay) {
                    SetTouchPrevInput(CInput.e_Touch.move, GetTouchInput(CInput.e_Touch.move));
                    SetTouchPrevInput(CInput.e_Touch.attack, GetTouchInput(CInput.e_Touch.attack));
                    SetTouchPrevInput(CInput.e_Touch.roll, GetTouchInput(CInput.e_Touch.roll));
                    SetTouchPrevInput(CInput.e_Touch.skill, GetTouchInput(CInput.e_Touch.skill));
                    SetTouchPrevInput(CInput.e_Touch.skill2, GetTouchInput(CInput.e_Touch.skill2));
                    SetTouchPrevInput(CInput.e_Touch.skill3, GetTouchInput(CInput.e_Touch.skill3));
                    SetTouchPrevInput(CInput.e_Touch.autoFire0, GetTouchInput(CInput.e_Touch.autoFire0));
                    SetTouchPrevInput(CInput.e_Touch.autoFire1, GetTouchInput(CInput.e_Touch.autoFire1));
                    SetTouchPrevInput(CInput.e_Touch.buttonChat, GetTouchInput(CInput.e_Touch.buttonChat));
                    SetTouchPrevInput(CInput.e_Touch.buttonOption, GetTouchInput(CInput.e_Touch.buttonOption));
                }
            }
        }
    }

    // screen element control

	public Vector2 DeltaPosition() {
        // Reads the joypad type from the CSingleton instance, not from this object's field.
        switch ( CSingleton<CInput>.Instance.eJoypadType ) {
            case e_JoypadType.deerHunter:
            case e_JoypadType.deerHunter_Press:
            case e_JoypadType.warmingUp: 
                return GetTouchDeltaPosition(CInput.e_Touch.screen);  
            default:
                // In the other modes motion dragged from the attack slot adds to screen motion;
                // with both fingers moving, (2,0) plus (0,3) returns (2,3).
                return ( GetTouchDeltaPosition(CInput.e_Touch.screen) + GetTouchDeltaPosition(CInput.e_Touch.attack) );
		}
	}

	/// <summary>
	/// Position where the finger now or most recently bound to the screen slot first touched down.
	/// </summary>
	public Vector2 GetStartPosition() {
        return GetTouchStartPosition(CInput.e_Touch.screen);
	}

	/// <summary>
	/// Set when a screen finger ends or is cancelled; 0 until the first such release.
	/// </summary>
	public float GetLastTouchTime() {
        return GetTouchEndTime(CInput.e_Touch.screen);
	}

    /// <summary>
    /// Reports whether the screen finger, or in the other modes also the attack finger, has moved
    /// past the 10 unit threshold.
    /// </summary>
    public bool IsCanScreen() {
        switch( m_eJoypadType ) {
            case e_JoypadType.deerHunter :      // 마우스로 이동.
            case e_JoypadType.deerHunter_Press: // 마우스 이동, 누를때.
            case e_JoypadType.warmingUp:
                {
                    if( GetTouchMoving(CInput.e_Touch.screen) == true ) {
                        return true;
                    }
                }
                break;
            default:
                {
                    if (GetTouchMoving(CInput.e_Touch.screen) == true) {
                        return true;
                    }

                   if (GetTouchMoving(CInput.e_Touch.attack) == true) {
                        return true;
                    }
                }
                break;
        }

        // Reached in the three listed modes when the screen finger is not moving, and in the other
        // modes when neither finger is.
        return false;
    }

    // touch interface
    // 터치를 가져온다.
    public cTouch GetTouch(int iFingerID)
    {
		// Linear scan of all slots for one whose bound finger ID matches; the first match found is
		// returned.
		lock(m_dicTouch)
		{
	        foreach( e_Touch eTouch in m_dicTouch.Keys)
            {
	            if( m_dicTouch[eTouch].iFingerID == iFingerID ) {
	                return m_dicTouch[eTouch];
	            }
	        }
		}

        // No slot holds this finger, for example after its release cleared the ID; callers then
        // skip the write or return a default.
        return null;
    }

    /// <summary>
    /// Lookup by slot key; every value below max has a slot from the constructor, so null comes
    /// only for max or values outside the enum.
    /// </summary>
    public cTouch GetTouch(e_Touch eTouch) {
		lock(m_dicTouch)
		{
	        if( m_dicTouch.ContainsKey(eTouch) == true ) {    
	            return m_dicTouch[eTouch];
	        }
		}

        return null;
    }

    // fingerID
    public void SetTouchFingerID(int iFinger, int iFingerID) {
        // Each accessor follows this shape: look up the slot, lock it while touching one field,
        // and do nothing if no slot was found.
        m_pTouch = GetTouch(iFinger);
        if( m_pTouch != null ) {
            lock( m_pTouch ) {
                m_pTouch.iFingerID = iFingerID;
            }
        }
    }
    public void SetTouchFingerID(e_Touch eTouch, int iFingerID) {
        m_pTouch = GetTouch(eTouch);
        if( m_pTouch != null ) {
            lock( m_pTouch ) { m_pTouch.iFingerID = iFingerID; }
        }
    }
    /// <summary>
    /// Returns -1 when no slot holds this finger, the same value used for an unbound slot.
    /// </summary>
    public int GetTouchFingerID(int iFinger) {
        m_pTouch = GetTouch(iFinger);
        int iFingerID;
        if( m_pTouch != null ) {
            lock( m_pTouch ) { iFingerID = m_pTouch.iFingerID; }
            return iFingerID;
        }

		// Default for a missing slot.
		return -1;
    }
    public int GetTouchFingerID(e_Touch eTouch) {
        m_pTouch = GetTouch(eTouch);
        int iFingerID;
        if( m_pTouch != null ) {
            lock( m_pTouch ) { iFingerID = m_pTouch.iFingerID; }
            return iFingerID;
        }

		return -1;
    }

    // m_bMovingStart
    public void SetTouchMovingStart(int iFinger, bool bMovingStart) {
        m_pTouch = GetTouch(iFinger);
        if (m_pTouch != null) {
            lock (m_pTouch) { m_pTouch.bMovingStart = bMovingStart; }
        }
    }
    public void SetTouchMovingStart(e_Touch eTouch, bool bMovingStart) {
        m_pTouch = GetTouch(eTouch);
        if( m_pTouch != null ) {
            lock( m_pTouch ) { m_pTouch.bMovingStart = bMovingStart; }
        }
    }
    /// <summary>
    /// Getters return false, Vector2.zero or 0 when the slot is missing, so a missing finger cannot
    /// be told from a real zero value.
    /// </summary>
    public bool GetTouchMovingStart(int iFinger) {
        m_pTouch = GetTouch(iFinger);
        bool bMovingStart;
        if( m_pTouch != null ) {
            lock( m_pTouch ) { bMovingStart = m_pTouch.bMovingStart; }
            return bMovingStart;
        }

		return false;
    }
    public bool GetTouchMovingStart(e_Touch eTouch) {
        m_pTouch = GetTouch(eTouch);
        bool bMovingStart;
        if( m_pTouch != null ) {
            lock( m_pTouch ) { bMovingStart = m_pTouch.bMovingStart; }
            return bMovingStart;
        }

		return false;
    }

    // m_bMoving
    public void SetTouchMoving(int iFinger, bool bMoving) {
        m_pTouch = GetTouch(iFinger);
        if( m_pTouch != null ) {
            lock( m_pTouch ) { m_pTouch.bMoving = bMoving; }
        }
    }
    public void SetTouchMoving(e_Touch eTouch, bool bMoving) {
        m_pTouch = GetTouch(eTouch);
        if( m_pTouch != null ) {
            lock( m_pTouch ) {  m_pTouch.bMoving = bMoving; }
        }
    }
    public bool GetTouchMoving(int iFinger) {
        m_pTouch = GetTouch(iFinger);
        bool bMoving;
        if( m_pTouch != null ) {
            lock( m_pTouch ) { bMoving = m_pTouch.bMoving; }
            return bMoving;
        }
        return false;
    }
    public bool GetTouchMoving(e_Touch eTouch) {
        m_pTouch = GetTouch(eTouch);
        bool bMoving;
        if( m_pTouch != null ) {
            lock( m_pTouch ) { bMoving = m_pTouch.bMoving; }
            return bMoving;
        }
        return false;
    }

    // v2StartPosition
    public void SetTouchStartPosition(int iFinger, Vector2 v2StartPosition) {
        m_pTouch = GetTouch(iFinger);
        if( m_pTouch != null ) {
            lock( m_pTouch ) { m_pTouch.v2StartPosition = v2StartPosition; }
        }
    }
    public void SetTouchStartPosition(e_Touch eTouch, Vector2 v2StartPosition) {
        m_pTouch = GetTouch(eTouch);
        if( m_pTouch != null ) {
            lock( m_pTouch ) { m_pTouch.v2StartPosition = v2StartPosition; }
        }
    }
    /// <summary>
    /// Setting a slot's finger ID to -1 cuts off every finger-based accessor for that slot, so
    /// finger-based reads must happen before that reset.
    /// </summary>
    public Vector2 GetTouchStartPosition(int iFinger) {
        m_pTouch = GetTouch(iFinger);
        if( m_pTouch != null ) {
            lock( m_pTouch ) { return m_pTouch.v2StartPosition; }
        }

        return Vector2.zero;
    }
    public Vector2 GetTouchStartPosition(e_Touch eTouch) {
        m_pTouch = GetTouch(eTouch);
        if( m_pTouch != null ) {
            lock( m_pTouch ) { return m_pTouch.v2StartPosition; }
        }

        return Vector2.zero;
    }

    // v2MovePosition
    public void SetTouchMovePosition(int iFinger, Vector2 v2MovePosition) {
        m_pTouch = GetTouch(iFinger);
        if( m_pTouch != null ) {
            lock( m_pTouch ) { m_pTouch.v2MovePosition = v2MovePosition; }
        }
    }
    public void SetTouchMovePosition(e_Touch eTouch, Vector2 v2MovePosition) {
        m_pTouch = GetTouch(eTouch);
        if( m_pTouch != null ) {
            lock( m_pTouch ) { m_pTouch.v2MovePosition = v2MovePosition; }
        }

    }
    /// <summary>
    /// The Moved phase calls this before storing the new position to obtain the previous one.
    /// </summary>
    public Vector2 GetTouchMovePosition(int iFinger) {
        m_pTouch = GetTouch(iFinger);
        if( m_pTouch != null ) {
            lock( m_pTouch ) { return m_pTouch.v2MovePosition; }
        }

        return Vector2.zero;
    }
    public Vector2 GetTouchMovePosition(e_Touch eTouch) {
        m_pTouch = GetTouch(eTouch);
        if( m_pTouch != null ) {
            lock( m_pTouch ) { return m_pTouch.v2MovePosition; }
        }
        
        return Vector2.zero;
    }

    // v2Prev
    public void SetTouchPrevMovePosition(int iFinger, Vector2 v2PrevMovePosition) {
        m_pTouch = GetTouch(iFinger);
        if( m_pTouch != null ) {
            lock( m_pTouch ) { m_pTouch.v2PrevMovePosition = v2PrevMovePosition; }
        }
    }
    public void SetTouchPrevMovePosition(e_Touch eTouch, Vector2 v2PrevMovePosition) {
        m_pTouch = GetTouch(eTouch);
        if( m_pTouch != null ) {
            lock( m_pTouch ) { m_pTouch.v2PrevMovePosition = v2PrevMovePosition; }
        }
    }
    public Vector2 GetTouchPrevMovePosition(int iFinger) {
        m_pTouch = GetTouch(iFinger);
        if( m_pTouch != null ) {
            lock( m_pTouch ) { return m_pTouch.v2PrevMovePosition; }
        }

        return Vector2.zero;
    }
    public Vector2 GetTouchPrevMovePosition(e_Touch eTouch) {
        m_pTouch = GetTouch(eTouch);
        if( m_pTouch != null ) {
            lock( m_pTouch ) { return m_pTouch.v2PrevMovePosition; }
        }

        return Vector2.zero;
    }

    // v2DeltaPosition
    public void SetTouchDeltaPosition(int iFinger, Vector2 v2DeltaPosition) {
        m_pTouch = GetTouch(iFinger);
        if( m_pTouch != null ) {
            lock( m_pTouch ) { m_pTouch.v2DeltaPosition = v2DeltaPosition; }
        }
    }
    public void SetTouchDeltaPosition(e_Touch eTouch, Vector2 v2DeltaPosition) {
        m_pTouch = GetTouch(eTouch);
        if( m_pTouch != null ) {
            lock( m_pTouch ) { m_pTouch.v2DeltaPosition = v2DeltaPosition; }
        }
    }
    /// <summary>
    /// Holds the last Moved step; Began, Ended, Canceled and Stationary set it to zero.
    /// </summary>
    public Vector2 GetTouchDeltaPosition(int iFinger) {
        m_pTouch = GetTouch(iFinger);
        if( m_pTouch != null ) {
            lock( m_pTouch ) { return m_pTouch.v2DeltaPosition; }
        }

        return Vector2.zero;
    }
    public Vector2 GetTouchDeltaPosition(e_Touch eTouch) {
        m_pTouch = GetTouch(eTouch);
        if( m_pTouch != null ) {
            lock( m_pTouch ) { return m_pTouch.v2DeltaPosition; }
        }

        return Vector2.zero;
    }

    // fStartTime
    public void SetTouchStartTime(int iFinger, float fStartTime) {
        m_pTouch = GetTouch(iFinger);
        if( m_pTouch != null ) {
            lock( m_pTouch ) { m_pTouch.fStartTime = fStartTime; }
        }
    }
    public void SetTouchStartTime(e_Touch eTouch, float fStartTime) {
        m_pTouch = GetTouch(eTouch);
        if( m_pTouch != null ) {
            lock( m_pTouch ) {  m_pTouch.fStartTime = fStartTime; }
        }
    }
    /// <summary>
    /// Set to the game time at Began and reset to 0 on release.
    /// </summary>
    public float GetTouchStartTime(int iFinger) {
        m_pTouch = GetTouch(iFinger);
        if( m_pTouch != null ) {
            lock( m_pTouch ) { return m_pTouch.fStartTime; }
        }

        return 0.0f;
    }
    public float GetTouchStartTime(e_Touch eTouch) {
        m_pTouch = GetTouch(eTouch);
        if( m_pTouch != null ) {
            lock( m_pTouch ) { return m_pTouch.fStartTime; }
        }

        return 0.0f;
    }

    // fEndTime
    public void SetTouchEndTime(int iFinger, float fEndTime) {
        m_pTouch = GetTouch(iFinger);
        if( m_pTouch != null ) {
            lock( m_pTouch ) { m_pTouch.fEndTime = fEndTime; }
        }
    }
    public void SetTouchEndTime(e_Touch eTouch, float fEndTime) {
        m_pTouch = GetTouch(eTouch);
        if( m_pTouch != null ) {
            lock( m_pTouch ) { m_pTouch.fEndTime = fEndTime; }
        }
    }
    /// <summary>
    /// Set to the game time on Ended or Canceled; it is not cleared when a new touch begins.
    /// </summary>
    public float GetTouchEndTime(int iFinger) {
        m_pTouch = GetTouch(iFinger);
        if( m_pTouch != null ) {
            lock( m_pTouch ) { return m_pTouch.fEndTime; }
        }

        return 0.0f;
    }
    public float GetTouchEndTime(e_Touch eTouch) {
        m_pTouch = GetTouch(eTouch);
        if( m_pTouch != null ) {
            lock( m_pTouch ) { return m_pTouch.fEndTime; }
        }

        return 0.0f;
    }

    // prevInput
    public void SetTouchPrevInput(int iFinger, bool bPrevInput) {
        m_pTouch = GetTouch(iFinger);
        if( m_pTouch != null ) {
            lock( m_pTouch ) { m_pTouch.bPrevInput = bPrevInput; }
        }
    }
    public void SetTouchPrevInput(e_Touch eTouch, bool bPrevInput) {
        m_pTouch = GetTouch(eTouch);
        if( m_pTouch!= null ) {
            lock( m_pTouch ) { m_pTouch.bPrevInput = bPrevInput; }
        }
    }
    /// <summary>
    /// Only the ten button slots get this refreshed each frame; screen keeps its last value.
    /// </summary>
    public bool GetTouchPrevInput(int iFinger) {
        m_pTouch = GetTouch(iFinger);
        if( m_pTouch != null ) {
            lock( m_pTouch ) { return m_pTouch.bPrevInput; }
        }

        return false;
    }
    public bool GetTouchPrevInput(e_Touch eTouch) {
        m_pTouch = GetTouch(eTouch);
        if( m_pTouch != null ) {
            lock( m_pTouch ) { return m_pTouch.bPrevInput; }
        }

        return false;
    }

    // info
    public void SetTouchInput(int iFingerh, bool bInput) {
        m_pTouch = GetTouch(iFingerh);
        if( m_pTouch != null ) {
            lock( m_pTouch ) { m_pTouch.bInput = bInput; }
        }
    }
    public void SetTouchInput(e_Touch eTouch, bool bInput) {
        m_pTouch = GetTouch(eTouch);
        if( m_pTouch != null ) {
            lock( m_pTouch ) { m_pTouch.bInput = bInput; }
        }
    }
    /// <summary>
    /// For button slots this is the UI pressed state loaded at the start of the current Update.
    /// </summary>
    public bool GetTouchInput(int iFinger) {
        m_pTouch = GetTouch(iFinger);
        if( m_pTouch != null ) {
            lock( m_pTouch ) { return m_pTouch.bInput; }
        }

        return false;
    }
    public bool GetTouchInput(e_Touch eTouch) {
        m_pTouch = GetTouch(eTouch);
        if( m_pTouch != null ) {
            lock( m_pTouch ) { return m_pTouch.bInput; }
        }
       
        return false;
    }

    public void SetTouchClick(int iFinger, bool bClick) {
        m_pTouch = GetTouch(iFinger);
        if( m_pTouch != null ) {
            lock( m_pTouch ) { m_pTouch.bClick = bClick; }
        }
    }
    public void SetTouchClick(e_Touch eTouch, bool bClick) {
        m_pTouch = GetTouch(eTouch);
        if( m_pTouch != null ) {
            lock( m_pTouch ) { m_pTouch.bClick = bClick; }
        }
    }
    /// <summary>
    /// Read after Update to detect a tap on a given slot; it stays set only until the next Update.
    /// </summary>
    public bool GetTouchClick(int iFinger) {
        m_pTouch = GetTouch(iFinger);
        if( m_pTouch != null ) {
            lock( m_pTouch ) { return m_pTouch.bClick; }
        }

        return false;
    }
    public bool GetTouchClick(e_Touch eTouch) {
        m_pTouch = GetTouch(eTouch);
        if( m_pTouch != null ) {
            lock( m_pTouch ) { return m_pTouch.bClick; }
        }

        return false;
    }

    // accessor.
    public e_JoypadType eJoypadType {
        // Read by IsCanScreen on this object, while DeltaPosition reads the singleton's value;
        // starts as normal.
        get { return m_eJoypadType; }
        set { m_eJoypadType = value; }
    }

    public e_JoypadType eJoypadTypePrev {
        // Stored and returned here only; nothing in this class reads it.
        get { return m_eJoypadTypePrev; }
        set { m_eJoypadTypePrev = value; }
    }

    public e_MoveControl eMoveControl {
        get { return m_eMoveControl; }
        set { m_eMoveControl = value; }
    }

    public e_AutoFire eAutoFire {
        // Starts as none; nothing in this class reads it apart from this accessor.
        get { return m_eAutoFire; }
        set { m_eAutoFire = value; }
    }

}

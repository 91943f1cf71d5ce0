/*
 * Declares data-only types nested in CUI. Four private classes each pair a Component with a start
 * and end time plus their own values, and a private CActiveUI holds a time and two flags. A public
 * cPopupUI pairs a name with a CChildUI.EChildID, and there are two public enums. The private
 * classes can only be used inside CUI, and nothing here has logic beyond field defaults and one
 * constructor.
 */
using UnityEngine;

public partial class CUI : MonoBehaviour
{
    private class CMovingUI
    {
        /// <summary>
        /// Defaults to the middle-centre grid value, so an entry whose direction is never set uses
        /// E_MID_CENTER, which is 4.
        /// </summary>
        public E_MOVING_UI_POSITION eMovingDirection = E_MOVING_UI_POSITION.E_MID_CENTER;
        public Vector3 v3Position = Vector3.zero;
        public Vector3 v3Target = Vector3.zero;
        public Component pComponent;
        public float fStartTime;
        public float fEndTime;
        public float fMovingDistance;
        public bool bIsMovingFrom = false;
        public bool bStartWithActive;
        public bool bStart;
    };
    private class CRotatingUI
    {
        public Vector3 v3Rotation = Vector3.zero;
        public Component pComponent;
        public float fStartTime;
        public float fEndTime;
        /// <summary>
        /// These counts are bytes, so each axis holds 0 to 255.
        /// </summary>
        public byte btRotatingCount_X;
        public byte btRotatingCount_Y;
        public byte btRotatingCount_Z;
        public bool bRotatingClockwise_X;
        public bool bRotatingClockwise_Y;
        public bool bRotatingClockwise_Z;
        public bool bFlip = false;
        public bool bStartWithActive;
    };
    private class CUISpriteFillAmount
    {
        public Component pComponent;
        public float fStartTime;
        public float fEndTime;
        public float fStartValue;
        public float fEndValue;
    };
    private class CEditUILabelTextNumber
    {
        public Component pComponent;
        public float fStartTime;
        public float fEndTime;
        public float fStartValue;
        public float fEndValue;
        public string strAddHead = string.Empty;
        public string strAddTail = string.Empty;
        public float fPointDigits;
    };
    private class CActiveUI
    {
        public float fStartTime;
        public bool bChild;
        public bool bActive;
    };
    public class cPopupUI
    {
        public string strName = string.Empty;
        public CChildUI.EChildID eChildID;
        public cPopupUI(string name, CChildUI.EChildID id)
        {
            strName = name;
            eChildID = id;
        }
    };

    public enum E_MOVING_UI_POSITION
    {
        /// <summary>
        /// The nine grid values run row by row, so value = row * 3 + column. For example,
        /// E_MID_RIGHT is 1 * 3 + 2 = 5, and E_TARGET follows at 9, outside the grid.
        /// </summary>
        E_TOP_LEFT = 0,
        E_TOP_CENTER,
        E_TOP_RIGHT,
        E_MID_LEFT,
        E_MID_CENTER,
        E_MID_RIGHT,
        E_BOT_LEFT,
        E_BOT_CENTER,
        E_BOT_RIGHT,
        E_TARGET,
    }

    public enum e_GoogleLogin
    {
        patch = 0,
        showGoogleMenu,

        showAchievement,
        showLeaderboard,
        showCloudMenu,
        showCloudSave,
        showCloudLoad,
        option,
        cloudMigrate,
    };
}

/*
 * Once at start, stores the given point on the soldier camera and turns the camera's target to
 * match, with the point's y as the X-axis angle, x as the Y-axis angle and no Z rotation.
 */
using UnityEngine;

public class CTriggerResetSoldierCameraAngle : CTrigger
{
    private Vector2 m_v2Point;

    public CTriggerResetSoldierCameraAngle(float fStartTime, float fDurationTime, Vector2 v2Point) : base(fStartTime, fDurationTime, 0)
    {
        m_v2Point = v2Point;
    }

    public override void Start()
    {
        CCameraManager cameraManager = (CCameraManager)Manager(CManager.EManagerID.MI_CAMERA_MANAGER);

        cameraManager.pSoldierCamera.v2Point = m_v2Point;
        cameraManager.pSoldierCamera.target.rotation = Quaternion.Euler(m_v2Point.y, m_v2Point.x, 0.0f);
    }

    public override void OnDestroy()
    {
    }

    public override void Update()
    {
    }
}

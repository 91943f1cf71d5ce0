/*
 * Holds the camera manager on one playing camera view. Start does nothing; every Update sets the
 * view again and, when asked, zeroes the camera view start time.
 */
using UnityEngine;

public class CTriggerPlayingCameraView : CTrigger
{
    private CCameraManager.e_PlayingCameraView m_ePlayingCameraView = CCameraManager.e_PlayingCameraView.end;
    private bool m_bResetTime = false;

    public CTriggerPlayingCameraView(float fStartTime, float fDurationTime, CCameraManager.e_PlayingCameraView ePlayingCameraView, bool bResetTime) : base(fStartTime, fDurationTime)
    {
        m_ePlayingCameraView = ePlayingCameraView;
        m_bResetTime = bResetTime;
    }

    public override void Start()
    {

    }

    public override void OnDestroy()
    {
    }

    public override void Update()
    {
        CCameraManager cameraManager = (CCameraManager)Manager(CManager.EManagerID.MI_CAMERA_MANAGER);

        cameraManager.SetPlayingCameraView(m_ePlayingCameraView);

        // With reset on, the start time is zeroed on every tick, not just once.
        if (m_bResetTime == true)
        {
            cameraManager.fCameraViewStartTime = 0.0f;
        }
    }
}

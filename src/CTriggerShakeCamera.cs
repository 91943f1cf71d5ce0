/*
 * Requests a camera shake from the camera manager: each Update sets the amplitude and frequency,
 * then starts an up-down or left-right shake lasting m_fTime.
 */
using UnityEngine;

public class CTriggerShakeCamera : CTrigger
{
    public enum e_ShakeDirection
    {
        upDown,
        leftRight,
    }

    private e_ShakeDirection m_eShakeDirection = e_ShakeDirection.leftRight;
    private float m_fAmp = 0.0f;
    private float m_fFreq = 0.0f;
    private float m_fTime = 0.0f;

    /// <summary>
    /// fTime is passed to the camera manager with each start call, separately from the trigger's
    /// own duration.
    /// </summary>
    public CTriggerShakeCamera(float fStartTime, float fDurationTime, float fAmp, float fFreq, float fTime, e_ShakeDirection eShakeDirection) : base(fStartTime, fDurationTime)
    {
        m_fAmp = fAmp;
        m_fFreq = fFreq;
        m_fTime = fTime;
        m_eShakeDirection = eShakeDirection;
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

        cameraManager.SetShakeOption(m_fAmp, m_fFreq);

        // Any other direction value starts no shake, although the options are still set.
        switch (m_eShakeDirection)
        {
            case e_ShakeDirection.upDown:
                {
                    cameraManager.StartUpDownShake(m_fTime);
                }
                break;

            case e_ShakeDirection.leftRight:
                {
                    cameraManager.StartLeftRightShake(m_fTime);
                }
                break;
        }
    }
}

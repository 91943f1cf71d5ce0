/*
 * Requests a device vibration of length m_lTime through AndroidManager when the trigger starts,
 * unless the vibration option is off.
 */
using UnityEngine;

public class CTriggerVibrate : CTrigger
{
    private long m_lTime;
    public CTriggerVibrate(float fStartTime, float fDurationTime, long lTime) : base(fStartTime, fDurationTime)
    {
        m_lTime = lTime;
    }

    public override void Start()
    {
        COptionControl optionControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL) as COptionControl;
        // Only VIBRATE_OFF blocks the vibration; any other setting lets it run.
        if (optionControl.eVibrate == COptionControl.E_VIBRATE.VIBRATE_OFF)
        {
            return;
        }

        AndroidManager.Instance.requestVibrate(m_lTime);
    }

    public override void OnDestroy()
    {

    }

    public override void Update()
    {

    }
}

/*
 * Holds one unit's movement and rotation state as public fields. The first TargetRotation overload
 * schedules a turn of the yaw (Y) angle over a time window; the parameterless overload must then
 * be called repeatedly, and it moves vRotation.y toward the target by the elapsed Time.time until
 * the window ends, then clears the schedule. Reset, InitSpeed and Stop each zero a different
 * subset of the fields.
 */
using UnityEngine;

/// 2015-06-15

/// moving class for storing the moving informations
public class CMove
{
    public float fDirection = 0.0f;
    public float fSpeed = 0.0f;

    public float fRotationStartTime = 0.0f;
    public float fRotationEndTime = 0.0f;

    public Vector3 vInitLocation = Vector3.zero;

    public Vector3 vPosition = Vector3.zero;
    public Vector3 vPrePosition = Vector3.zero;

    public Vector3 vRotation = Vector3.zero;
    public Vector3 vScale = Vector3.one;

    public Vector2 v2UIPosition = Vector2.zero;     ///< using in the monster

    public Vector2 v2Direction = Vector2.zero;     ///< direction
    public Vector3 v3PreAnimationPosition = Vector3.zero;    ///< marked starting point of the animation-motion
    public Vector3 v3PreTargetPoition = Vector3.zero;        ///< marked old-target point
    public Vector3 v3StartPosition = Vector3.zero;      ///< starting point in straight line movement
    public Vector3 v3TargetPosition = Vector3.zero;     ///< target point in straight line movement

    public Vector3 v3StartRotation = Vector3.zero;
    public Vector3 v3TargetRotation = Vector3.zero;

    public bool bArrival = false;               ///< if a character arrives at a target point(place) true
    public bool bReturn = false;
    public bool bRunAdvance = false;

    public float fStartTime = 0.0f;          ///< starting time for forward-movement-interval
    public float fEndTime = 0.0f;            ///< end time
    // reset
    public void Reset()
    {
        // Clears direction, the rotation schedule, the straight-line endpoints, the flags and the
        // interval times; vPosition, vPrePosition, vRotation, vScale, fSpeed and vInitLocation
        // keep their values.
        fDirection = 0.0f;
        v2Direction = Vector2.zero;

        fRotationStartTime = 0.0f;
        fRotationEndTime = 0.0f;

        v3StartPosition = Vector3.zero;
        v3TargetPosition = Vector3.zero;

        v3StartRotation = Vector3.zero;
        v3TargetRotation = Vector3.zero;

        bArrival = false;
        bRunAdvance = false;
        bReturn = false;

        fStartTime = 0.0f;
        fEndTime = 0.0f;
    }

    public void InitSpeed()
    {
        // Only the direction values are cleared; fSpeed is left as it is.
        fDirection = 0.0f;
        v2Direction = Vector2.zero;
    }

    // Set a target rotation
    public void TargetRotation(float fStart, float fEnd, Vector3 v3Target)
    {
        // Brings the current yaw into the 0 to 360 range first, so -30 becomes 330 (360 - 30) and
        // 400 becomes 40.
        if (vRotation.y < 0)
            vRotation.y = 360 - Mathf.Abs(vRotation.y % 360);
        else if (360 < vRotation.y)
            vRotation.y = vRotation.y % 360;

        // On equal yaw nothing is scheduled, and any earlier schedule stays in place.
        if (vRotation.y == v3Target.y)
            return;

        // Picks the shorter way round by lifting one side by 360: current 10 and target 350 differ
        // by 340, so the current becomes 370 and the turn runs 370 to 350; current 350 and target
        // 10 make the target 370.
        if (vRotation.y < v3Target.y)
        {
            if (180 < v3Target.y - vRotation.y)
                vRotation.y += 360;
        }
        else
        {
            if (180 < vRotation.y - v3Target.y)
                v3Target.y += 360;
        }

        // A nonzero fRotationStartTime is what makes the parameterless overload act, so a start
        // time of 0 schedules a turn that never runs.
        fRotationStartTime = fStart;
        fRotationEndTime = fEnd;

        v3StartRotation = vRotation;
        v3TargetRotation = v3Target;
    }

    // Target rotation
    public void TargetRotation()
    {
        // Does nothing until the start time has passed; fRatio from CDefine.CalPercent, given the
        // duration and the elapsed time, scales the yaw gap, and both branches work out to start +
        // (target - start) * fRatio.
        if (fRotationStartTime != 0.0f && fRotationStartTime < Time.time)
        {
            float fRatio = CDefine.CalPercent(fRotationEndTime - fRotationStartTime, Time.time - fRotationStartTime);

            if (v3StartRotation.y < v3TargetRotation.y)
                vRotation.y = v3StartRotation.y + (v3TargetRotation.y - v3StartRotation.y) * fRatio;
            else
                vRotation.y = v3StartRotation.y - (v3StartRotation.y - v3TargetRotation.y) * fRatio;

            // Once the end time has passed the schedule is cleared; the yaw keeps whatever this
            // call interpolated and is not set to the target separately.
            if (fRotationEndTime < Time.time)
            {
                fRotationStartTime = 0.0f;
                fRotationEndTime = 0.0f;

                v3StartRotation = Vector3.zero;
                v3TargetRotation = Vector3.zero;
            }
        }
    }

    // Stop Movement
    public void Stop()
    {
        // Unlike Reset, this keeps fEndTime, the flags and any pending rotation schedule.
        fDirection = 0.0f;
        v2Direction = Vector2.zero;

        v3StartPosition = Vector3.zero;
        v3TargetPosition = Vector3.zero;

        fStartTime = 0.0f;
    }
}

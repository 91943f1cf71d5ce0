using UnityEngine;

/// <summary>
/// Follow camera of the user unit, owned by CCameraManager. The camera hangs under the target
/// pivot; the pivot follows the soldier and turns by v2Point (x = yaw, y = pitch). In replay the
/// pivot circles the soldier, and the last replay pose is kept for CCameraManager.
/// </summary>
public class CSoldierCamera
{
	public Transform	target;
	public Transform	soldier;
	public Camera		mainCamera;
	public Vector2		v2Point = Vector2.zero;

	public Vector3		v3LastReplayCamPosition = Vector3.zero;
	public Quaternion	qLastReplayCamRotation = Quaternion.identity;

	private Transform	m_transCamera;
	private Vector3		m_v3CameraLocalPosition = Vector3.zero;
	private Quaternion	m_qCameraLocalRotation = Quaternion.identity;
	private float		m_fTargetHeight = 0.0f;

	private bool		m_bReplayStart = false;
	private float		m_fReplayYaw = 0.0f;
	private const float	REPLAY_DEGREE_PER_SECOND = 30.0f;

	public CSoldierCamera()
	{
	}

	/// <summary>
	/// Takes the layout as the framing: the camera's pose under the pivot, the pivot's height over
	/// the soldier and the pivot's angles.
	/// </summary>
	public void Start()
	{
		if (target == null || soldier == null || mainCamera == null)
		{
			return;
		}

		m_transCamera = mainCamera.transform;
		if (m_transCamera.parent != target)
		{
			m_transCamera.parent = target;
		}
		m_v3CameraLocalPosition	= m_transCamera.localPosition;
		m_qCameraLocalRotation	= m_transCamera.localRotation;

		m_fTargetHeight			= target.position.y - soldier.position.y;
		v2Point.x				= target.eulerAngles.y;
		v2Point.y				= target.eulerAngles.x;

		ClearReplay();
	}

	public void LateUpdate()
	{
		if (target == null || soldier == null || m_transCamera == null)
		{
			return;
		}

		FollowSoldier(Quaternion.Euler(v2Point.y, v2Point.x, 0.0f));
	}

	public void Replay()
	{
		if (target == null || soldier == null || m_transCamera == null)
		{
			return;
		}

		if (m_bReplayStart == false)
		{
			m_bReplayStart	= true;
			m_fReplayYaw	= v2Point.x;
		}
		m_fReplayYaw += REPLAY_DEGREE_PER_SECOND * Time.deltaTime;

		FollowSoldier(Quaternion.Euler(v2Point.y, m_fReplayYaw, 0.0f));

		v3LastReplayCamPosition	= m_transCamera.position;
		qLastReplayCamRotation	= m_transCamera.rotation;
	}

	/// <summary>
	/// Restarts the replay orbit; the last replay pose is kept until CCameraManager clears it.
	/// </summary>
	public void ClearReplay()
	{
		m_bReplayStart	= false;
		m_fReplayYaw	= v2Point.x;
	}

	private void FollowSoldier(Quaternion qRotation)
	{
		Vector3 v3Position		= soldier.position;
		v3Position.y			+= m_fTargetHeight;
		target.position			= v3Position;
		target.rotation			= qRotation;

		m_transCamera.localPosition	= m_v3CameraLocalPosition;
		m_transCamera.localRotation	= m_qCameraLocalRotation;
	}
}

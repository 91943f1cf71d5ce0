// Stands in for the Unity engine's NavMeshAgent: each frame it walks its transform straight toward
// its destination, on the level plane (its height stays), at its speed, and stops stoppingDistance
// short of it. Defaults are Unity's.
namespace UnityEngine
{
	public class NavMeshAgent : Behaviour
	{
		private Vector3 m_v3Destination;
		private bool m_bHasPath;
		private bool m_bStopped;

		public float speed { get; set; } = 3.5f;
		public float angularSpeed { get; set; } = 120f;
		public float acceleration { get; set; } = 8f;
		public float stoppingDistance { get; set; }
		public bool autoBraking { get; set; } = true;
		public bool autoRepath { get; set; } = true;
		public bool autoTraverseOffMeshLink { get; set; } = true;
		public int avoidancePriority { get; set; } = 50;
		public float baseOffset { get; set; }
		public float height { get; set; } = 2f;
		public float radius { get; set; } = 0.5f;
		public ObstacleAvoidanceType obstacleAvoidanceType { get; set; }
		public bool updatePosition { get; set; } = true;
		public bool updateRotation { get; set; } = true;
		public int walkableMask { get; set; } = -1;
		public Vector3 nextPosition { get; set; }
		public Vector3 velocity { get; set; }

		public Vector3 destination
		{
			get => m_v3Destination;
			set => SetDestination(value);
		}

		public bool SetDestination(Vector3 target)
		{
			m_v3Destination = target;
			m_bHasPath = true;
			// Always true, whereas Unity's SetDestination gives false when the path cannot be
			// requested.
			return true;
		}

		public void Stop()
		{
			m_bStopped = true;
			velocity = Vector3.zero;
		}

		internal void Update()
		{
			float fStep = 0f;
			Vector3 v3Dir = Vector3.zero;
			if (m_bHasPath && !m_bStopped && updatePosition)
			{
				Vector3 v3ToGoal = Level(m_v3Destination - transform.position);
				float fDistance = v3ToGoal.magnitude;
				// The agent moves at full speed from the first frame and stops dead, ignoring
				// acceleration and autoBraking, which Unity uses to speed it up and slow it down.
				fStep = System.Math.Min(speed * Time.deltaTime, fDistance - stoppingDistance);
				v3Dir = v3ToGoal.normalized;
			}
			if (fStep <= 0f)
			{
				velocity = Vector3.zero;
				return;
			}
			transform.position += v3Dir * fStep;
			nextPosition = transform.position;
			velocity = v3Dir * speed;
			if (updateRotation)
			{
				// The agent faces its walking direction at once, whereas Unity turns it at
				// angularSpeed.
				transform.rotation = Quaternion.LookRotation(v3Dir);
			}
		}

		private static Vector3 Level(Vector3 v) => new Vector3(v.x, 0f, v.z);
	}
}

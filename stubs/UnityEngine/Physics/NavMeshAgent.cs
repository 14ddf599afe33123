// Stands in for Unity's UnityEngine.NavMeshAgent, NavMeshPath, NavMesh and NavMeshHit (Unity 4 API), written for this project's scripts.
using System;

namespace UnityEngine
{
	// The walkable area is everywhere: SamplePosition always succeeds and returns the point itself.
	public static class NavMesh
	{
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int allowedMask)
		{
			hit = new NavMeshHit();
			hit.position = sourcePosition;
			hit.normal = new Vector3(0f, 1f, 0f);
			hit.distance = 0f;
			hit.mask = allowedMask;
			hit.hit = true;
			return true;
		}
	}

	public struct NavMeshHit
	{
		public Vector3 position { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public int mask { get; set; }
		public bool hit { get; set; }
	}

	// A straight path: [agent position when asked, destination], or no corners without a path.
	public class NavMeshPath
	{
		internal Vector3[] cornerList = new Vector3[0];

		public Vector3[] corners
		{
			get { return (Vector3[])cornerList.Clone(); }
		}
	}

	// Walks in a straight line on the XZ plane (keeping its height) toward the destination at `speed`, every
	// frame after Update, and stops within `stoppingDistance` (the path stays, velocity becomes zero). Paths are
	// found at once. When updateRotation is on it turns toward the motion at
	// `angularSpeed` degrees per second. Stop() halts it until a new destination.
	public class NavMeshAgent : Behaviour
	{
		Vector3 _destination;
		bool _hasPath;
		bool _stopped;
		Vector3 _velocity;
		Vector3 _nextPosition;
		bool _nextPositionSet;

		public float speed { get; set; } = 3.5f;
		public float angularSpeed { get; } = 120f;
		public float stoppingDistance { get; }
		public bool updatePosition { get; } = true;
		public bool updateRotation { get; } = true;

		public bool SetDestination(Vector3 target)
		{
			_destination = target;
			_hasPath = true;
			_stopped = false;
			return true;
		}

		public bool hasPath
		{
			get { return _hasPath; }
		}

		// Distance left on the XZ plane (0 without a path).
		public float remainingDistance
		{
			get { return _hasPath ? FlatDistance(CurrentPosition, _destination) : 0f; }
		}

		public Vector3 velocity
		{
			get { return _velocity; }
			set { _velocity = value; }
		}

		public NavMeshPath path
		{
			get
			{
				NavMeshPath p = new NavMeshPath();
				if (_hasPath) p.cornerList = new Vector3[] { CurrentPosition, _destination };
				return p;
			}
		}

		public void Stop()
		{
			Stop(false);
		}

		public void Stop(bool stopUpdates)
		{
			_stopped = true;
			_velocity = new Vector3(0f, 0f, 0f);
		}

		// Where the agent is: the transform, or its own simulated position while updatePosition is off.
		Vector3 CurrentPosition
		{
			get { return updatePosition || !_nextPositionSet ? transform.position : _nextPosition; }
		}

		static Vector3 Flat(Vector3 v)
		{
			return new Vector3(v.x, 0f, v.z);
		}

		static float FlatDistance(Vector3 a, Vector3 b)
		{
			float dx = b.x - a.x, dz = b.z - a.z;
			return MathF.Sqrt(dx * dx + dz * dz);
		}

		internal override void EngineUpdate()
		{
			if (!_hasPath || _stopped)
			{
				_velocity = new Vector3(0f, 0f, 0f);
				return;
			}
			float dt = Time.deltaTime;
			Vector3 pos = CurrentPosition;
			float remaining = FlatDistance(pos, _destination);
			if (remaining <= stoppingDistance || remaining < 1e-4f || dt <= 0f)
			{
				_velocity = new Vector3(0f, 0f, 0f);
				return;
			}
			Vector3 dir = PhysicsMath.Normalized(Flat(_destination - pos));
			float target = stoppingDistance > 0f ? remaining - stoppingDistance : remaining;
			float step = MathF.Min(speed * dt, target);
			if (step < 0f) step = 0f;
			Vector3 next = pos + dir * step;
			_velocity = dir * speed;
			if (updatePosition)
			{
				transform.position = next;
				_nextPositionSet = false;
			}
			else
			{
				_nextPosition = next;
				_nextPositionSet = true;
			}
			if (updateRotation && step > 0f)
			{
				Transform t = transform;
				Quaternion goal = Quaternion.LookRotation(dir);
				float angle = PhysicsMath.AngleDegrees(t.rotation, goal);
				float maxStep = angularSpeed * dt;
				t.rotation = angle <= maxStep || angle < 1e-3f ? goal : Quaternion.Slerp(t.rotation, goal, maxStep / angle);
			}
		}
	}
}

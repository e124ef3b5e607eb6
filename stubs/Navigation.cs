// Stand-in for the engine: navigation. An open plane where every point is reachable, unless the
// host marks the areas of the mesh; then a path crosses from area to area only over the off-mesh
// links that the host lays down.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum OffMeshLinkType { LinkTypeManual }

	public struct OffMeshLinkData
	{
		public Vector3 endPos;
		public OffMeshLinkType linkType;
	}

	public class NavMeshPath
	{
		public Vector3[] corners = new Vector3[0];
	}

	public static class NavMesh
	{
		internal static readonly List<(Vector3 min, Vector3 max)> areas = new List<(Vector3, Vector3)>();
		internal static readonly List<(Vector3 start, Vector3 end)> links = new List<(Vector3, Vector3)>();

		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
		{
			List<Vector3> route = Route(sourcePosition, targetPosition);
			path.corners = route?.ToArray() ?? new Vector3[0];
			return route != null;
		}

		static int AreaOf(Vector3 p) => areas.FindIndex(a => p.x >= a.min.x && p.x <= a.max.x && p.z >= a.min.z && p.z <= a.max.z);

		// The corners from a to b, null where no path joins them. Past the first corner they come
		// in pairs, a link's start and end, then b.
		internal static List<Vector3> Route(Vector3 a, Vector3 b)
		{
			int from = AreaOf(a), to = AreaOf(b);
			if (areas.Count > 0 && (from < 0 || to < 0))
				return null;
			// Breadth first over the areas, both ways along each link
			var via = new Dictionary<int, (int area, Vector3 start, Vector3 end)> { [from] = (from, a, a) };
			var queue = new Queue<int>(new[] { from });
			while (queue.Count > 0 && !via.ContainsKey(to))
			{
				int at = queue.Dequeue();
				foreach (var (start, end) in links.SelectMany(l => new[] { l, (l.end, l.start) }))
				{
					int next = AreaOf(end);
					if (AreaOf(start) == at && next >= 0 && !via.ContainsKey(next))
					{
						via[next] = (at, start, end);
						queue.Enqueue(next);
					}
				}
			}
			if (!via.ContainsKey(to))
				return null;
			var corners = new List<Vector3> { b };
			for (int at = to; at != from; at = via[at].area)
				corners.InsertRange(0, new[] { via[at].start, via[at].end });
			corners.Insert(0, a);
			return corners;
		}
	}

	// The agent keeps its own place on the mesh and puts its transform there each frame
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public int areaMask = -1;
		public bool autoBraking = true, updateRotation = true, autoTraverseOffMeshLink = true;

		internal Vector3 destination;
		Vector3 place, moved;
		// The corners still ahead, each marked where a link starts
		List<(Vector3 corner, bool link)> path;
		Vector3? push;

		public bool isOnOffMeshLink { get; private set; }
		public OffMeshLinkData currentOffMeshLinkData { get; private set; }

		// Set, it moves the agent for one frame
		public Vector3 velocity { get => moved; set => push = value; }

		public float remainingDistance
		{
			get
			{
				float sum = 0;
				Vector3 at = place;
				foreach (var (corner, _) in path ?? new List<(Vector3, bool)>())
				{
					sum += Vector3.Distance(at, corner);
					at = corner;
				}
				return sum;
			}
		}

		// While the agent is on a link the new path starts where the link ends
		public bool SetDestination(Vector3 target)
		{
			if (!enabled)
				return false;
			List<Vector3> route = NavMesh.Route(isOnOffMeshLink ? currentOffMeshLinkData.endPos : place, target);
			if (route == null)
				return false;
			destination = target;
			if (!isOnOffMeshLink)
				path = route.Skip(1).Select((c, i) => (c, i % 2 == 0 && i < route.Count - 2)).ToList();
			return true;
		}

		public void Move(Vector3 offset)
		{
			if (!enabled)
				return;
			place += offset;
			transform.position = place;
		}

		public void CompleteOffMeshLink()
		{
			if (!isOnOffMeshLink)
				return;
			isOnOffMeshLink = false;
			place = currentOffMeshLinkData.endPos;
			SetDestination(destination);
		}

		// Nothing stops an agent here but a link, and CompleteOffMeshLink already goes on
		public void Resume() { }

		void OnEnable()
		{
			place = transform.position;
		}

		void OnDisable()
		{
			path = null;
			isOnOffMeshLink = false;
			moved = Vector3.zero;
		}

		internal void Advance(float dt)
		{
			if (isOnOffMeshLink)
				return;
			Vector3 start = place;
			float step = speed * dt;
			if (push.HasValue)
				place += push.Value * dt;
			while (!push.HasValue && path != null && path.Count > 0)
			{
				var (corner, link) = path[0];
				float d = Vector3.Distance(place, corner);
				if (d > step)
				{
					place += (corner - place) * (step / d);
					break;
				}
				place = corner;
				step -= d;
				path.RemoveAt(0);
				if (link && !autoTraverseOffMeshLink)
				{
					isOnOffMeshLink = true;
					currentOffMeshLinkData = new OffMeshLinkData { endPos = path[0].corner, linkType = OffMeshLinkType.LinkTypeManual };
					path.RemoveAt(0);
					break;
				}
			}
			push = null;
			moved = (place - start) / dt;
			Vector3 flat = new Vector3(moved.x, 0, moved.z);
			if (updateRotation && flat.magnitude > 1e-3f)
				transform.rotation = Quaternion.LookRotation(flat);
			transform.position = place;
		}
	}
}

// Replacement for the A* Pathfinding library (namespace Pathfinding): a Seeker that plans a
// straight path from start to end, with waypoints about one unit apart, and hands it to the
// callback at once.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
	public delegate void OnPathDelegate (Path p);

	public class Path
	{
		public List<Vector3> vectorPath = new List<Vector3> ();
		public bool error;
	}

	public class Seeker : MonoBehaviour
	{
		public Path StartPath (Vector3 start, Vector3 end, OnPathDelegate callback = null)
		{
			var path = new Path ();
			int steps = System.Math.Max (1, (int)System.Math.Ceiling (Vector3.Distance (start, end)));
			for (int i = 0; i <= steps; i++)
				path.vectorPath.Add (Vector3.Lerp (start, end, (float)i / steps));
			if (callback != null)
				callback (path);
			return path;
		}
	}
}

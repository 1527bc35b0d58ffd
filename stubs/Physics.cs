// Stand-in for the Unity engine's physics: box colliders, rigidbodies that move by their velocity,
// and raycasts. Trigger entries are found in Engine.Frame. A plain stand-in; not the engine.
namespace UnityEngine
{
	/// <summary>A box of the given size about its object's place, turned with it.</summary>
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 size = new Vector3(1, 1, 1);

		Vector3 Local(Vector3 point) => transform.rotation.inverse * (point - transform.position);

		internal bool Contains(Vector3 point)
		{
			Vector3 p = Local(point);
			return System.Math.Abs(p.x) <= size.x / 2 && System.Math.Abs(p.y) <= size.y / 2 && System.Math.Abs(p.z) <= size.z / 2;
		}

		/// <summary>How far along the ray the box begins, or infinity where it misses.</summary>
		internal float Cast(Vector3 origin, Vector3 direction)
		{
			Vector3 o = Local(origin), d = transform.rotation.inverse * direction;
			float near = 0, far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float a = (-size[i] / 2 - o[i]) / d[i], b = (size[i] / 2 - o[i]) / d[i];
				near = System.Math.Max(near, System.Math.Min(a, b));
				far = System.Math.Min(far, System.Math.Max(a, b));
			}
			return near <= far ? near : float.PositiveInfinity;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
	}

	public static class Physics
	{
		/// <summary>
		/// The nearest solid box within maxDistance along the ray, on a layer of the mask, passing over
		/// a box that holds the origin.
		/// </summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
		{
			hit = new RaycastHit();
			float nearest = maxDistance;
			direction.Normalize();
			foreach (Collider c in Engine.Live<Collider>())
			{
				bool solid = c.enabled && !c.isTrigger && (layerMask & 1 << c.gameObject.layer) != 0 && !c.Contains(origin);
				float distance = solid ? c.Cast(origin, direction) : float.PositiveInfinity;
				if (distance < nearest)
				{
					nearest = distance;
					hit = new RaycastHit { collider = c, point = origin + direction * distance };
				}
			}
			return hit.collider != null;
		}
	}
}

// Stand-in for the Unity engine's Collider, BoxCollider, Camera and Physics.Raycast (axis-aligned boxes; screen point = world x,y).
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		/// <summary>
		/// The transform's scale and rotation are ignored here, while in Unity the box is scaled
		/// and turned with its object.
		/// </summary>
		public override Bounds bounds { get { return new Bounds(transform.position + center, size); } }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider?.transform; } }
	}

	public static class Physics
	{
		// Nearest enabled collider of an active object along the ray.
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity)
		{
			hit = default(RaycastHit);
			bool any = false;
			foreach (GameObject g in Engine.AllGameObjects)
			{
				if (!g.activeInHierarchy) continue;
				foreach (Collider c in g.mComponents.OfType<Collider>())
					if (c.enabled && c.bounds.IntersectRay(ray, out float d) && d <= maxDistance && (!any || d < hit.distance))
					{
						any = true;
						hit = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
					}
			}
			return any;
		}
	}

	public class Camera : Behaviour
	{
		// The first active camera tagged "MainCamera", else any active camera.
		public static Camera main
		{
			get
			{
				Camera[] all = Engine.AllGameObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Camera>()).Where(c => c.enabled).ToArray();
				// With no tagged camera this falls back to any camera, where Unity gives null.
				return all.FirstOrDefault(c => c.tag == "MainCamera") ?? all.FirstOrDefault();
			}
		}

		public Ray ScreenPointToRay(Vector3 p) { return new Ray(new Vector3(p.x, p.y, -1000f), Vector3.forward); }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return new Vector3(p.x, p.y, transform.position.z + p.z); }
	}
}

// Stand-in for the game engine's 2D physics: colliders with axis-aligned world bounds and a
// raycast that finds the collider under a point. Nothing moves or collides by itself; the host
// program reports collisions and triggers.
namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		protected Vector3 Center { get { Vector3 s = transform.lossyScale; return transform.position + new Vector3(offset.x * s.x, offset.y * s.y, 0); } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		public override Bounds bounds
		{
			get { Vector3 s = transform.lossyScale; return new Bounds(Center, new Vector3(System.Math.Abs(size.x * s.x), System.Math.Abs(size.y * s.y), 0)); }
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float d = 2 * radius * Mathf.Max(System.Math.Abs(s.x), System.Math.Abs(s.y));
				return new Bounds(Center, new Vector3(d, d, 0));
			}
		}
	}

	public class Collision2D
	{
		public Collision2D(GameObject other) { gameObject = other; collider = other.GetComponent<Collider2D>(); }
		public GameObject gameObject { get; private set; }
		public Collider2D collider { get; private set; }
		public Transform transform { get { return gameObject.transform; } }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D
	{
		/// <summary>The newest active collider whose bounds hold the origin, on a layer in the mask.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			System.Collections.Generic.List<GameObject> all = Engine.LiveObjects();
			for (int i = all.Count - 1; i >= 0; i--)
			{
				GameObject go = all[i];
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				Collider2D c = go.GetComponent<Collider2D>();
				if (c != null && c.enabled && c.bounds.Contains(origin)) return new RaycastHit2D { collider = c };
			}
			return new RaycastHit2D();
		}
	}
}

// Stand-in of Unity's 2D physics (not Box2D): bodies fall under gravity and rest on the collider
// below them in their column; raycasts with a zero direction are point queries.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;
		internal abstract Vector2 half { get; }
		internal bool Blocks { get { return enabled && !isTrigger && gameObject.activeInHierarchy && !gameObject.destroyed; } }
		internal bool Contains(Vector2 p)
		{
			Vector2 d = p - (Vector2)transform.position;
			return this is CircleCollider2D c ? d.x * d.x + d.y * d.y <= c.radius * c.radius : Math.Abs(d.x) <= half.x && Math.Abs(d.y) <= half.y;
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal override Vector2 half { get { return new Vector2(radius, radius); } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		internal override Vector2 half { get { return new Vector2(size.x / 2, size.y / 2); } }
	}

	public class Rigidbody2D : Component
	{
		public bool isKinematic, fixedAngle;
		public float gravityScale = 1f;
		internal float velocity;
		internal bool stepped, moved;
		public bool IsSleeping() { return stepped && !moved; }
		internal override void Cloned() { velocity = 0; stepped = moved = false; }
	}

	public class SliderJoint2D : Component
	{
		/// <summary>
		/// These fields are only stored; no joint constraint is ever applied, unlike Unity's slider
		/// joint.
		/// </summary>
		public Vector2 connectedAnchor;
		public bool enableCollision;
		public float angle;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public Transform transform { get { return collider ? collider.transform : null; } }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider; }
	}

	public static class Physics2D
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		/// <summary>
		/// Unity's Physics2D.gravity is a Vector2; here it is one float for the vertical axis.
		/// </summary>
		public static float gravity = -9.81f;

		static List<Collider2D> all;
		static int allVersion = -1;

		static IEnumerable<Collider2D> Colliders()
		{
			if (allVersion != Engine.version)
			{
				all = Engine.scene.SelectMany(g => g.components.OfType<Collider2D>()).ToList();
				allVersion = Engine.version;
			}
			return all.Where(c => c.enabled && !c.gameObject.destroyed && c.gameObject.activeInHierarchy);
		}

		// A zero direction makes a point query: the collider containing the point nearest the camera.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			// Direction and distance are never used, so every call is a point query at origin,
			// whatever direction it gets; Unity casts a ray along the direction.
			Collider2D hit = Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.Contains(origin))
				.OrderBy(c => c.transform.position.z).FirstOrDefault();
			return new RaycastHit2D { collider = hit, point = origin };
		}

		internal static void Step(float dt)
		{
			List<Collider2D> blockers = Colliders().Where(c => !c.isTrigger).ToList();
			List<Rigidbody2D> bodies = Engine.scene.Where(g => g.activeInHierarchy && !g.destroyed)
				.Select(g => g.GetComponent<Rigidbody2D>()).Where(b => b != null && !b.isKinematic)
				.OrderBy(b => b.transform.position.y).ThenBy(b => b.GetInstanceID()).ToList();
			Dictionary<Rigidbody2D, int> order = bodies.Select((b, i) => (b, i)).ToDictionary(p => p.b, p => p.i);
			List<(Collider2D c, int order)> below = blockers.Select(c => (c, c.GetComponent<Rigidbody2D>() is Rigidbody2D r && order.ContainsKey(r) ? order[r] : -1)).ToList();
			foreach (Rigidbody2D body in bodies)
			{
				Transform t = body.transform;
				Vector3 start = t.position;
				body.velocity += gravity * body.gravityScale * dt;
				float y = start.y + body.velocity * dt;
				Collider2D own = body.GetComponent<Collider2D>();
				if (own != null && own.Blocks)
				{
					// Rest on the highest blocking collider below in the same column: static ones below
					// the body's centre, and bodies that were settled before it this step.
					foreach ((Collider2D c, int index) in below)
					{
						if (c == own || Math.Abs(c.transform.position.x - start.x) >= c.half.x + own.half.x - 1e-4f) continue;
						if ((index >= 0 ? index < order[body] : c.transform.position.y < start.y) && c.transform.position.y + c.half.y + own.half.y > y)
						{
							y = c.transform.position.y + c.half.y + own.half.y;
							body.velocity = 0;
						}
					}
				}
				body.moved = !body.stepped || Math.Abs(y - start.y) > 1e-4f;
				body.stepped = true;
				t.position = new Vector3(start.x, y, start.z);
			}
		}
	}
}

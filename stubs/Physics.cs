// Stand-in for the game engine's 2D colliders and raycasts; no part of the game.
using System.Linq;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		internal Vector2 Offset;
		internal Vector2 Size = Vector2.one;

		// The box in world units: the local box follows the object's position and scale.
		internal Bounds WorldBox
		{
			get
			{
				Vector3 s = transform.lossyScale, p = transform.position;
				return new Bounds(new Vector3(p.x + Offset.x * s.x, p.y + Offset.y * s.y, p.z), new Vector3(System.MathF.Abs(Size.x * s.x), System.MathF.Abs(Size.y * s.y), 0));
			}
		}
	}

	public sealed class BoxCollider2D : Collider2D
	{
		// Takes the size of the sprite or mesh already on the object, else stays 1 x 1.
		internal override void OnAdded()
		{
			var sprite = GetComponent<SpriteRenderer>();
			var filter = GetComponent<MeshFilter>();
			if (sprite != null && sprite.sprite != null) Size = sprite.sprite.Size;
			else if (filter != null && filter.mesh.vertices.Length > 0)
			{
				Size = filter.mesh.bounds.size;
				Offset = filter.mesh.bounds.center;
			}
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }

		public static implicit operator bool(RaycastHit2D hit) => hit.collider;
	}

	public static class Physics2D
	{
		// The box of an active object on a layer in the mask that holds the origin's x and y; where
		// several do, the one drawn on top.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			Collider2D best = null;
			int bestOrder = int.MinValue;
			foreach (var collider in Engine.Objects.Where(o => (layerMask & (1 << o.layer)) != 0 && o.activeInHierarchy).SelectMany(o => o.Components).OfType<Collider2D>())
			{
				if (collider.Destroyed) continue;
				Bounds box = collider.WorldBox;
				if (System.MathF.Abs(origin.x - box.center.x) > box.extents.x || System.MathF.Abs(origin.y - box.center.y) > box.extents.y) continue;
				var renderer = collider.GetComponent<Renderer>();
				int order = renderer == null ? 0 : renderer.sortingOrder;
				if (order >= bestOrder) { best = collider; bestOrder = order; }
			}
			return new RaycastHit2D { collider = best, point = origin };
		}
	}
}

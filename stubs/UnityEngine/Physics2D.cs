// Stand-in for the Unity engine, written for this project: 2D circle colliders, bodies that move
// by their velocity, and layer-masked overlap queries.
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public abstract class Collider2D : Behaviour
    {
        internal abstract float WorldRadius { get; }

        internal bool Overlaps(Vector2 center, float radius) =>
            Vector2.Distance(transform.position, center) < WorldRadius + radius;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override float WorldRadius => radius * transform.lossyRadiusScale;
    }

    /// <summary>
    /// In this stub a body moves only by its velocity; a dynamic Rigidbody2D in Unity also falls
    /// under gravity.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;
    }

    public static class Physics2D
    {
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) =>
            World.Live().Where(g => (layerMask & (1 << g.layer)) != 0).SelectMany(g => g.components)
                .OfType<Collider2D>().Where(c => c.enabled && c.Overlaps(point, radius)).ToArray();
    }
}

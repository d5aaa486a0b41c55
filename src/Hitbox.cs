using UnityEngine;

/// <summary>
/// Short-lived melee damage area; hits at most one target and then destroys itself.
/// </summary>
public class Hitbox : MonoBehaviour
{
    public float damage = 10f;
    public float lifetime = 0.12f;
    public LayerMask hitLayers;
    GameObject owner;
    bool hasHit; // Destroy takes effect only at the end of the frame

    public void Init(GameObject owner, float damage, float lifetime, LayerMask hitLayers)
    {
        this.owner = owner;
        this.damage = damage;
        this.lifetime = lifetime;
        this.hitLayers = hitLayers;

        // Tint the visual: keep RGB, force alpha
        var sr = GetComponent<SpriteRenderer>();
        if (sr != null)
        {
            Color c = sr.color;
            // Alpha is forced to 0.35 while the prefab's RGB tint is kept.
            c.a = 0.35f;     // force transparency
            sr.color = c;
        }

        // Lifetime comes from Init only; a hitbox never initialised is not auto-destroyed by this
        // code.
        Destroy(gameObject, lifetime);
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (hasHit || col.gameObject == owner) return; // ignore owner and targets after the first

        // Bit test of the collider's layer against the mask; colliders on other layers are
        // ignored.
        if ((hitLayers.value & (1 << col.gameObject.layer)) == 0) return;

        // Player
        var ph = col.GetComponent<PlayerHealth>();
        if (ph != null)
        {
            ph.TakeDamage(damage);
            hasHit = true;
            Destroy(gameObject);
            return;
        }

        // Enemy
        var h = col.GetComponent<Health>();
        if (h != null)
        {
            h.TakeDamage(damage);
            hasHit = true;
            Destroy(gameObject);
            return;
        }

    }
}

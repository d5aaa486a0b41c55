/*
 * Moves in a straight line at constant speed every frame once Init has set its direction, speed,
 * damage, lifetime and target layers. It destroys itself when the lifetime ends. On its first
 * trigger contact with a non-owner collider in the mask, it damages a PlayerHealth, or else a
 * Health, on that collider. If configured, it also stuns the target, then destroys itself.
 */
using UnityEngine;

/// <summary>
/// Minimal projectile; ignores owner; supports player/enemy hits.
/// </summary>
public class Projectile : MonoBehaviour
{
    public float speed = 12f;
    public float damage = 8f;
    public float lifetime = 2f;

    public LayerMask enemyLayers;

    public bool applyStun = false;
    public float stunDuration = 1.25f;

    private Vector2 dir;
    private GameObject owner;
    private bool hasHit; // Destroy takes effect only at the end of the frame

    public void Init(GameObject owner, Vector2 dir, float speed, float damage, float lifetime, LayerMask enemyLayers)
    {
        this.owner = owner;
        // Normalizing keeps the passed vector's length from affecting speed. A zero vector stays
        // zero, so the projectile would not move.
        this.dir = dir.normalized;
        this.speed = speed;
        this.damage = damage;
        this.lifetime = lifetime;
        this.enemyLayers = enemyLayers;

        // Rotate to match movement direction
        float angle = Mathf.Atan2(this.dir.y, this.dir.x) * Mathf.Rad2Deg;
        // Subtracting 90 points the sprite's up axis along travel. Direction (1,0) gives angle 0,
        // so the rotation is -90 and up faces right.
        transform.rotation = Quaternion.Euler(0f, 0f, angle - 90f);

        // The timed destroy is scheduled only here, so the lifetime applies only once Init has
        // been called.
        Destroy(gameObject, lifetime);
    }

    void Update()
    {
        // Moves the transform directly rather than through physics. Multiplying by deltaTime keeps
        // speed per second independent of frame rate.
        transform.position += (Vector3)(dir * speed * Time.deltaTime);
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (hasHit || col.gameObject == owner) return;

        // Tests the collider's layer bit. Layer 8 checks mask bit 256, and a clear bit means the
        // projectile ignores the contact and keeps flying.
        if ((enemyLayers.value & (1 << col.gameObject.layer)) == 0) return;

        // PlayerHealth is checked first, so an object carrying both components is treated as the
        // player.
        var ph = col.GetComponent<PlayerHealth>();
        if (ph != null)
        {
            ph.TakeDamage(damage);

            // Apply stun if configured (Ash's ult)
            if (applyStun)
            {
                var stunTarget = col.GetComponent<StunReceiver>();
                if (stunTarget != null)
                {
                    stunTarget.ApplyStun(stunDuration);
                    Debug.Log($"Applied {stunDuration}s stun to player");
                }
                else
                {
                    Debug.LogWarning("Player hit by stun arrow but has no StunReceiver component!");
                }
            }

            Debug.Log("Projectile hit player, destroying projectile");
            hasHit = true;
            Destroy(gameObject);
            return;
        }

        // A masked collider with neither health component leaves the projectile flying on.
        var h = col.GetComponent<Health>();
        if (h != null)
        {
            h.TakeDamage(damage);

            // Apply stun if configured (Ash's ult)
            if (applyStun)
            {
                var stunTarget = col.GetComponent<StunReceiver>();
                if (stunTarget != null)
                {
                    stunTarget.ApplyStun(stunDuration);
                    Debug.Log($"Applied {stunDuration}s stun to enemy");
                }
            }

            Debug.Log("Projectile hit enemy, destroying projectile");
            hasHit = true;
            Destroy(gameObject);
        }
    }
}

/*
 * Tracks a hit-point pool that starts full in Awake. TakeDamage lowers it and reports each change,
 * and at zero it fires the death event, plays a random death sound, drops loot if a prefab is set,
 * and optionally destroys the object.
 */
using UnityEngine;
using System;

public class Health : MonoBehaviour
{
    public float maxHp = 30f;
    public float hp;

    public bool destroyOnDeath = true;

    
    public event Action<float, float> OnChanged; // current, max
    public event Action OnDied;

    [Header("Loot")]
    public GameObject maskDropPrefab;    // assign your MaskPickup prefab in inspector

    void Awake()
    {
        hp = maxHp;
        OnChanged?.Invoke(hp, maxHp);
    }

    public void TakeDamage(float dmg)
    {
        // Once hp is zero, later hits return here, so the death branch does not run again.
        if (hp <= 0) return;
        hp = Mathf.Max(0f, hp - dmg);
        OnChanged?.Invoke(hp, maxHp);

        if (hp <= 0)
        {
            OnDied?.Invoke();

            // The integer Range excludes its upper bound, so variant is 1 or 2 with equal odds.
            int variant = UnityEngine.Random.Range(1, 3);
            if (variant == 1) AudioManager.Instance.PlaySfx("Death");
            else AudioManager.Instance.PlaySfx("DeathV2");

            DebugUI.I?.Set("Enemy defeated");

            if (maskDropPrefab != null)
            {
                Instantiate(maskDropPrefab, transform.position, Quaternion.identity);
            }

            if (destroyOnDeath) Destroy(gameObject);
        }
    }
}

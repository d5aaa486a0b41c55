/*
 * Turns player attack and ultimate requests into effects chosen by the mask that the mask
 * controller reports: a circle-overlap punch, a slash hitbox or an arrow projectile. Only the
 * Assassin and Hunter masks have ultimates. Each has its own cooldown, counted down in Update, and
 * DoUlt reports whether one fired. Every attack aims along lookerOrigin's up axis, so that pivot
 * must be assigned.
 */
using UnityEngine;

public class PlayerCombat : MonoBehaviour
{
    public PlayerMaskController masks;

    [Header("Bare Hands")]
    public float punchDamage = 6f;
    public float punchRange = 1.1f;
    public float punchRadius = 0.6f;

    [Header("Assassin")]
    public float slashDamage = 10f;
    public float slashRange = 1.5f;

    [Header("Hunter")]
    public float arrowDamage = 8f;
    public float arrowSpeed = 14f;

    [Header("Hunter Ult (Ashe Arrow)")]
    public float ultArrowDamage = 14f;
    public float ultArrowSpeed = 18f;
    public float ultStunDuration = 1.5f;

    [Header("Cooldowns")]
    public float assassinUltCooldown = 4f;
    public float hunterUltCooldown = 6f;

    private float assassinUltCdRemaining = 0f;
    private float hunterUltCdRemaining = 0f;

    [Header("Prefabs")]
    public Hitbox hitboxPrefab;
    public Projectile projectilePrefab;
    public Transform lookerOrigin;   // for direction
    public LayerMask enemyLayers;
    public PunchEffect punchVisual;

    private void Update()
    {
        // Update cooldowns
        float dt = Time.deltaTime;
        // Timers can dip slightly below zero. Checks use > 0, so any value at or below zero means
        // ready.
        if (assassinUltCdRemaining > 0f) assassinUltCdRemaining -= dt;
        if (hunterUltCdRemaining > 0f) hunterUltCdRemaining -= dt;
    }

    public void DoAttack()
    {
        // A mask value outside these three cases produces no attack.
        switch (masks.currentMask)
        {
            case PlayerMaskType.None: Punch(); DebugUI.I?.Set("Attack: Punch"); break;
            case PlayerMaskType.Assassin: Slash(); DebugUI.I?.Set("Attack: Slash"); break;
            case PlayerMaskType.Hunter: Arrow(false); DebugUI.I?.Set("Attack: Arrow"); break;
        }
    }

    /// <summary>
    /// Returns true only when an ultimate actually fired, so callers can tell a bare-hands or
    /// cooldown refusal from a success.
    /// </summary>
    public bool DoUlt()
    {
        if (masks.currentMask == PlayerMaskType.None)
        {
            DebugUI.I?.Set("No Ultimate (Bare Hands)");
            return false;
        }

        if (masks.currentMask == PlayerMaskType.Assassin)
        {
            if (assassinUltCdRemaining > 0f)
            {
                // The format shows one decimal place, so 2.34 seconds left reads as 2.3s.
                DebugUI.I?.Set($"Assassin ULT cooldown: {assassinUltCdRemaining:0.0}s");
                return false;
            }
            BigSlashUlt();
            // The cooldown starts only after a successful ult, for example 4 seconds that Update
            // then counts down.
            assassinUltCdRemaining = assassinUltCooldown;
            DebugUI.I?.Set("ULT: Assassin");
            return true;
        }

        if (masks.currentMask == PlayerMaskType.Hunter)
        {
            if (hunterUltCdRemaining > 0f)
            {
                DebugUI.I?.Set($"Hunter ULT cooldown: {hunterUltCdRemaining:0.0}s");
                return false;
            }
            AsheArrowUlt();
            hunterUltCdRemaining = hunterUltCooldown;
            DebugUI.I?.Set("ULT: Hunter Arrow");
            return true;
        }

        // Reached only for a mask value that none of the branches above handle.
        return false;
    }

    private void Punch()
    {
        if (punchVisual != null)
        {
            punchVisual.PlayPunch(lookerOrigin.up);
        }

        AudioManager.Instance.PlaySfx("Punch");

        // The circle sits half the punch range ahead of the pivot. With range 1.1 and radius 0.6,
        // its centre is 0.55 ahead and it reaches about 1.15 out.
        Vector2 center = (Vector2)lookerOrigin.position + (Vector2)lookerOrigin.up * (punchRange * 0.5f);
        var hits = Physics2D.OverlapCircleAll(center, punchRadius, enemyLayers);
        foreach (var c in hits)
        {
            var h = c.GetComponent<Health>();
            // Colliders on the enemy layers that have no Health take no damage.
            if (h != null) h.TakeDamage(punchDamage);
        }
    }

    private void Slash()
    {
        SpawnHitbox(slashDamage, slashRange, 0.12f);
    }

    private void BigSlashUlt()
    {
        // Scales the basic slash by 1.6: damage 10 becomes 16, range 1.5 becomes 2.4, and the
        // hitbox lives 0.18 instead of 0.12 seconds.
        SpawnHitbox(slashDamage * 1.6f, slashRange * 1.6f, 0.18f);
    }

    private void Arrow(bool isUlt = false)
    {
        AudioManager.Instance.PlaySfx("Arrow");

        Vector2 dir = lookerOrigin.up;
        var proj = Instantiate(projectilePrefab, lookerOrigin.position, Quaternion.identity);

        float dmg = isUlt ? ultArrowDamage : arrowDamage;
        float spd = isUlt ? ultArrowSpeed : arrowSpeed;

        // ensure normal arrow doesn't stun
        proj.applyStun = false;
        // Normal arrows live 2 seconds. The ult arrow below gets 3.
        proj.Init(gameObject, dir, spd, dmg, 2f, enemyLayers);
    }

    // Ash's (Hunter) ult: stronger arrow that stuns
    private void AsheArrowUlt()
    {
        // play the attack sound but with ult damage/speed
        AudioManager.Instance.PlaySfx("Arrow");

        Vector2 dir = lookerOrigin.up;
        var proj = Instantiate(projectilePrefab, lookerOrigin.position, Quaternion.identity);
        // configure stun
        proj.applyStun = true;
        // The stun fields are set before Init. Init does not touch them, and the projectile reads
        // them only when it hits.
        proj.stunDuration = ultStunDuration;
        proj.Init(gameObject, dir, ultArrowSpeed, ultArrowDamage, 3f, enemyLayers);
    }

    private void SpawnHitbox(float dmg, float range, float lifetime)
    {
        AudioManager.Instance.PlaySfx("Dagger");

        // Centring at half the range and scaling by the range makes the box grow with reach. A 1.5
        // slash centres 0.75 ahead at scale 1.5.
        Vector3 pos = lookerOrigin.position + lookerOrigin.up * (range * 0.5f);
        var h = Instantiate(hitboxPrefab, pos, lookerOrigin.rotation);
        h.transform.localScale = Vector3.one * range;
        h.Init(gameObject, dmg, lifetime, enemyLayers);
    }
}

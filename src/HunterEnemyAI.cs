using UnityEngine;

/// <summary>
/// Enemy AI that keeps distance from the player like a hunter.
/// Maintains optimal distance, shoots arrows, and has ultimate ability.
/// </summary>
public class HunterEnemyAI : MonoBehaviour
{
    public enum State { Idle, Kiting, Attack, UltAttack, ReturnToSpawn }
    
    public State currentState = State.Idle;

    [Header("Movement")]
    public float speed = 4f;
    public float acceleration = 8f;
    public float deceleration = 12f;

    [Header("Behavior")]
    [SerializeField] private float aggroRange = 12f;          // Starts kiting when player is within this range
    [SerializeField] private float optimalDistance = 6f;      // Ideal distance to maintain from player
    [SerializeField] private float tooCloseThreshold = 4f;    // Backs away if player gets this close
    [SerializeField] private float tooFarThreshold = 10f;     // Moves closer if player is beyond this

    [Header("Basic Attack")]
    public float attackCooldown = 1.2f;           // Time between basic arrow shots
    public float attackRange = 12f;               // Land basic attack when player is within this range
    public float arrowDamage = 8f;                // Damage from regular arrows
    public float arrowSpeed = 10f;                // Speed of regular arrows

    [Header("Combat Prefabs")]
    public Projectile projectilePrefab;
    public LayerMask playerLayer;

    [Header("Ultimate Attack")]
    public float ultCooldown = 8f;                // Longer cooldown for powerful ult
    public float ultArrowDamage = 12f;            // Higher damage from ultimate
    public float ultArrowSpeed = 14f;             // Faster projectile
    public float ultStunDuration = 1.5f;          // How long to stun player

    [Header("References")]
    [SerializeField] private Transform player;
    [SerializeField] private Transform lookerOrigin;  // Pivot for shooting direction
    [SerializeField] private Transform spawnPoint;

    private Vector2 currentVelocity;
    private float attackCdRemaining;
    private float ultCdRemaining;
    private Rigidbody2D rb;
    private StunReceiver stun;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        stun = GetComponent<StunReceiver>();
        
        // Auto-find player if not assigned
        if (player == null)
        {
            GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
            if (playerObj != null)
                player = playerObj.transform;
        }
        
        // Set spawn point if not assigned
        if (spawnPoint == null)
        {
            // Created at the enemy's starting position so ReturnToSpawn has a target; the object
            // is never destroyed with the enemy.
            GameObject spawn = new GameObject("SpawnPoint");
            spawn.transform.position = transform.position;
            spawnPoint = spawn.transform;
        }
    }

    private void Update()
    {
        if (player == null) return;

        // Update cooldowns
        if (attackCdRemaining > 0f) attackCdRemaining -= Time.deltaTime;
        if (ultCdRemaining > 0f) ultCdRemaining -= Time.deltaTime;

        // If stunned, freeze all behavior
        if (stun != null && stun.IsStunned)
        {
            currentVelocity = Vector2.zero;
            return;
        }

        // State machine
        switch (currentState)
        {
            case State.Idle:
                HandleIdle();
                break;
            case State.Kiting:
                HandleKiting();
                break;
            case State.Attack:
                HandleAttack();
                break;
            case State.UltAttack:
                HandleUltAttack();
                break;
            case State.ReturnToSpawn:
                HandleReturnToSpawn();
                break;
        }

        // Always look at player
        Look();
    }

    private void FixedUpdate()
    {
        if (rb != null)
            rb.linearVelocity = currentVelocity;
    }

    private void SwitchState(State newState)
    {
        if (currentState == newState) return;
        currentState = newState;
    }

    private void HandleIdle()
    {
        // Stay still until player is in aggro range
        ApplyDeceleration();

        if (GetPlayerDistance() <= aggroRange)
            SwitchState(State.Kiting);
    }

    private void HandleKiting()
    {
        float dist = GetPlayerDistance();

        // Lost aggro - return to spawn
        if (dist > aggroRange * 2f)
        {
            SwitchState(State.ReturnToSpawn);
            return;
        }

        // Use ultimate if available and player is in range
        if (ultCdRemaining <= 0f && dist <= attackRange)
        {
            SwitchState(State.UltAttack);
            return;
        }

        // Shoot basic arrow if off cooldown
        if (attackCdRemaining <= 0f && dist <= attackRange)
        {
            SwitchState(State.Attack);
            return;
        }

        // Maintain optimal distance
        if (dist < tooCloseThreshold)
        {
            MoveAwayFromPlayer();
        }
        else if (dist > tooFarThreshold)
        {
            MoveTowardsPlayer();
        }
        else
        {
            // In optimal range - slow down and stay still
            ApplyDeceleration();
        }
    }

    /// <summary>
    /// One-frame state: fires at most one arrow, then returns to Kiting.
    /// </summary>
    private void HandleAttack()
    {
        ApplyDeceleration();

        if (attackCdRemaining <= 0f)
        {
            ShootArrow(false);
            attackCdRemaining = attackCooldown;
        }

        SwitchState(State.Kiting);
    }

    private void HandleUltAttack()
    {
        ApplyDeceleration();

        if (ultCdRemaining <= 0f)
        {
            ShootArrow(true);
            ultCdRemaining = ultCooldown;
            DebugUI.I?.Set("Hunter ULT!");
        }

        SwitchState(State.Kiting);
    }

    private void HandleReturnToSpawn()
    {
        // Deceleration here is overwritten below unless the spawn is already within 0.5 units.
        ApplyDeceleration();

        if (Vector2.Distance(transform.position, spawnPoint.position) < 0.5f)
        {
            SwitchState(State.Idle);
            return;
        }

        // Return to spawn point
        Vector2 direction = (spawnPoint.position - transform.position).normalized;
        Vector2 desiredVelocity = direction * speed;
        // rb.linearVelocity is rewritten every physics step, so external pushes on the Rigidbody
        // are lost.
        currentVelocity = Vector2.MoveTowards(currentVelocity, desiredVelocity, acceleration * Time.deltaTime);
    }

    private void ShootArrow(bool isUlt)
    {
        if (projectilePrefab == null || player == null) return;

        // Get direction to player
        Vector2 shootDir = GetDirectionToPlayer();

        // Spawn projectile at looker origin or enemy position
        Vector3 spawnPos = lookerOrigin != null ? lookerOrigin.position : transform.position;
        var arrow = Instantiate(projectilePrefab, spawnPos, Quaternion.identity);

        if (isUlt)
        {
            // Ultimate shot: faster, stronger, with stun effect
            arrow.Init(gameObject, shootDir, ultArrowSpeed, ultArrowDamage, 3f, playerLayer);
            arrow.applyStun = true;
            arrow.stunDuration = ultStunDuration;
            
            // Visual distinction for ultimate arrow - gold/yellow color with bigger size
            var sr = arrow.GetComponent<SpriteRenderer>();
            if (sr != null)
            {
                sr.color = Color.yellow;
            }
            // Make ult arrow slightly larger
            arrow.transform.localScale *= 1.3f;
            
            AudioManager.Instance?.PlaySfx("Arrow");
        }
        else
        {
            // Regular arrow
            arrow.Init(gameObject, shootDir, arrowSpeed, arrowDamage, 3f, playerLayer);
            AudioManager.Instance?.PlaySfx("Arrow");
        }
    }

    private void MoveTowardsPlayer()
    {
        Vector2 direction = GetDirectionToPlayer();
        Vector2 desiredVelocity = direction * speed;
        currentVelocity = Vector2.MoveTowards(currentVelocity, desiredVelocity, acceleration * Time.deltaTime);
    }

    private void MoveAwayFromPlayer()
    {
        Vector2 direction = -GetDirectionToPlayer();
        Vector2 desiredVelocity = direction * speed;
        currentVelocity = Vector2.MoveTowards(currentVelocity, desiredVelocity, acceleration * Time.deltaTime);
    }

    private void ApplyDeceleration()
    {
        currentVelocity = Vector2.MoveTowards(currentVelocity, Vector2.zero, deceleration * Time.deltaTime);
    }

    private void Look()
    {
        if (player == null || lookerOrigin == null) return;

        Vector2 dir = GetDirectionToPlayer();
        if (dir.sqrMagnitude > 0.001f)
        {
            float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            lookerOrigin.rotation = Quaternion.Euler(0f, 0f, angle - 90f);
        }
    }

    private Vector2 GetDirectionToPlayer()
    {
        // Uses full 3D positions; a z difference between player and hunter shortens the 2D
        // direction after normalizing.
        return (player.position - transform.position).normalized;
    }

    private float GetPlayerDistance()
    {
        return Vector2.Distance(transform.position, player.position);
    }

    // Visual debug in editor
    private void OnDrawGizmosSelected()
    {
        // Draw aggro range
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, aggroRange);

        // Draw optimal distance
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, optimalDistance);

        // Draw danger zone
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, tooCloseThreshold);

        // Draw attack range
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(transform.position, attackRange);
    }
}

using UnityEngine;

/// <summary>
/// Melee enemy state machine: Update picks velocity per frame, FixedUpdate moves the transform
/// directly without a Rigidbody.
/// </summary>
public class EnemyAIController : MonoBehaviour
{
    public enum State { Idle, Chase, Attack, RunAway, ReturnToSpawn }
    
    public State currentState = State.Idle;

    [Header("Movement")]
    public float speed = 5f;                     // How fast the enemy can move
    public float acceleration = 10f;             // How fast the enemy speeds up
    public float deceleration = 15f;             // How fast the enemy slows down

    [Header("Behavior")]
    [SerializeField] private float aggroRange = 10f;         // Distance at which enemy starts chasing
    [SerializeField] private float desiredDistanceFromPlayer = 1.2f; // Attack + small margin
    [SerializeField] private float runAwayThreshold = 0.15f; // Distance at which enemy starts running away (closer than this)
    [SerializeField] private float safeBuffer = 0.4f;        // Extra distance beyond desired distance to stop running away
    [SerializeField] private float runAwayReactionTime = 0.5f; // Time player must be close before runaway triggers

    [Header("Combat Prefabs")]
    public Hitbox hitboxPrefab;
    public LayerMask playerLayer;

    [Header("Attack")]
    public float attackCooldown = 0.8f;
    public float attackRange = 1.5f;
    public float attackDamage = 8f;
    public float hitboxLifetime = 0.12f;

    private bool canAttack = true;

    [Header("References")]
    [SerializeField] private Transform player;
    [SerializeField] private Transform lookerOrigin; // Pivot for rotation and attack direction
    [SerializeField] private Transform spawnPoint;

    private Vector2 currentVelocity;
    private float runAwayTimer = 0f;

    private StunReceiver stun;

    private void Awake()
    {
        stun = GetComponent<StunReceiver>();
    }

    private void Update()
    {
        // With no player assigned the enemy does nothing at all; this script never searches for
        // one.
        if (player == null) return;

        LookAtPlayer();

        // If stunned, freeze all behavior
        if (stun != null && stun.IsStunned)
        {
            currentVelocity = Vector2.zero;
            return; // don't run state logic while stunned
        }

        switch (currentState)
        {
            case State.Idle: HandleIdle(); break;
            case State.Chase: HandleChase(); break;
            case State.Attack: HandleAttack(); break;
            case State.RunAway: HandleRunAway(); break;
            case State.ReturnToSpawn: HandleReturnToSpawn(); break;
        }
    }

    private void FixedUpdate()
    {
        // Position is integrated by hand, so colliders do not block this movement.
        transform.position += (Vector3)(currentVelocity * Time.fixedDeltaTime);
    }

    private void SwitchState(State newState)
    {
        // Re-entering the same state keeps the run-away timer, so repeated SwitchState(RunAway)
        // calls do not reset it.
        if (currentState == newState) return;
        // Reset run-away timer when leaving RunAway state
        if (newState != State.RunAway)
        {
            runAwayTimer = 0f;
        }
        currentState = newState;
    }

    private void HandleIdle()
    {
        currentVelocity = Vector2.zero;

        if (GetPlayerDistance() <= aggroRange)
            SwitchState(State.Chase);
    }

    private void HandleChase()
    {
        float dist = GetPlayerDistance();

        if (dist > aggroRange)
        {
            // Immediately return to spawn when player leaves aggro range
            SwitchState(State.ReturnToSpawn);
            return;
        }

        // Only enter RunAway if player stays closer than threshold for a short time
        if (dist < runAwayThreshold)
        {
            runAwayTimer += Time.deltaTime;
            if (runAwayTimer >= runAwayReactionTime)
            {
                SwitchState(State.RunAway);
                return;
            }
        }
        else
        {
            runAwayTimer = 0f; // player moved back out; reset timer
        }

        // Only approach while outside attack range; stop once in range and attempt attack
        if (dist > attackRange)
        {
            MoveTowardsPlayer();
        }
        else
        {
            currentVelocity = Vector2.zero;
            // While the attack coroutine is cooling down the enemy stays in Chase standing still
            // until canAttack returns.
            if (canAttack)
                SwitchState(State.Attack);
        }
    }

    private void HandleAttack()
    {
        float dist = GetPlayerDistance();
        // If player leaves aggro range, return to spawn
        if (dist > aggroRange)
        {
            SwitchState(State.ReturnToSpawn);
            return;
        }

        // Maintain position while in attack state
        currentVelocity = Vector2.zero;

        // If player comes too close, start runaway logic
        if (dist < runAwayThreshold)
        {
            runAwayTimer += Time.deltaTime;
            if (runAwayTimer >= runAwayReactionTime)
            {
                SwitchState(State.RunAway);
                return;
            }
        }
        else
        {
            runAwayTimer = 0f;
        }

        if (dist > attackRange) // player stepped out of attack range
        {
            SwitchState(State.Chase);
            return;
        }

        // canAttack is cleared inside the coroutine on its first step, so only one AttackRoutine
        // runs per cooldown.
        if (canAttack)
        {
            StartCoroutine(AttackRoutine());
        }
    }

    private void HandleRunAway()
    {
        float dist = GetPlayerDistance();

        if (dist > aggroRange)
        {
            // Player left aggro; return to spawn
            SwitchState(State.ReturnToSpawn);
            return;
        }

        // With defaults the enemy flees until it is 1.6 units away (1.2 + 0.4), then chases again.
        if (dist >= desiredDistanceFromPlayer + safeBuffer)
        {
            // Player is far enough away - go back to chasing
            SwitchState(State.Chase);
            return;
        }
        else
        {
            // Still too close - keep running away
            Vector2 awayDirection = ((Vector2)transform.position - (Vector2)player.position).normalized;
            Vector2 targetVelocity = awayDirection * speed;

            currentVelocity = Vector2.MoveTowards(
                currentVelocity,
                targetVelocity,
                acceleration * Time.deltaTime
            );
        }
    }

    private void HandleReturnToSpawn()
    {
        // Zeroed first and then overwritten by MoveTowardsSpawn, so the enemy moves at full speed
        // with no acceleration ramp.
        currentVelocity = Vector2.zero;

        if (GetPlayerDistance() <= aggroRange)
        {
            SwitchState(State.Chase);
            return;
        }


        // Stops within 0.1 units; at speed 5 and a large frame time the enemy can overshoot and
        // oscillate around the spawn.
        if (Vector2.Distance(transform.position, spawnPoint.position) > 0.1f)
        {
            MoveTowardsSpawn();
        }
        else
        {
            currentVelocity = Vector2.zero;
            SwitchState(State.Idle);
        }
    }

    private void MoveTowardsPlayer()
    {
        Vector2 desiredDir = ((Vector2)player.position - (Vector2)transform.position).normalized;
        Vector2 targetVelocity = desiredDir * speed;

        // Speeding up uses acceleration, slowing down or turning with equal speed uses
        // deceleration.
        float accelRate = (targetVelocity.magnitude > currentVelocity.magnitude) ? acceleration : deceleration;

        currentVelocity = Vector2.MoveTowards(
            currentVelocity,
            targetVelocity,
            accelRate * Time.deltaTime
        );
    }

    private void MoveTowardsSpawn()
    {
        Vector2 dir = ((Vector2)spawnPoint.position - (Vector2)transform.position).normalized;
        currentVelocity = dir * speed;
    }

    private void LookAtPlayer()
    {
        if (lookerOrigin == null) return;

        Vector2 dir = (Vector2)player.position - (Vector2)lookerOrigin.position;
        // Skips rotation when the player is almost exactly on the pivot, where Atan2 gives an
        // unstable angle.
        if (dir.sqrMagnitude <= 0.001f) return;

        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        // Minus 90 degrees makes the pivot's up axis point at the player, which Attack uses as the
        // strike direction.
        lookerOrigin.localRotation = Quaternion.Euler(0f, 0f, angle - 90f);
    }

    private float GetPlayerDistance()
    {
        return Vector2.Distance(transform.position, player.position);
    }

    private System.Collections.IEnumerator AttackRoutine()
    {
        canAttack = false;

        Attack();

        yield return new WaitForSeconds(attackCooldown);

        canAttack = true;

        // Only switch off Attack if player has clearly left attack range
        if (GetPlayerDistance() > attackRange)
            SwitchState(State.Chase);
    }

    private void Attack()
    {
        if (hitboxPrefab == null)
        {
            Debug.LogWarning("Enemy has no hitboxPrefab assigned!");
            return;
        }

        // Determine attack direction from looker pivot or fallback to player direction
        Vector2 attackDir = (lookerOrigin != null) ? (Vector2)lookerOrigin.up : ((Vector2)player.position - (Vector2)transform.position).normalized;
        // Spawn position centered at half attack range forward from enemy's transform
        Vector3 spawnPos = transform.position + (Vector3)(attackDir * (attackRange * 0.5f));

        var h = Instantiate(hitboxPrefab, spawnPos, Quaternion.identity);
        h.transform.localScale = Vector3.one * attackRange;
        h.Init(gameObject, attackDamage, hitboxLifetime, playerLayer);

        DebugUI.I?.Set("Boss Attack");
    }
}

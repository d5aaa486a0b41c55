/*
 * Checks the game's combat, enemy AI, boss waves, UI and camera. Each test builds a scene, drives
 * it with simulated key presses and World.Run time steps, and then checks health, state, position
 * and label values. xUnit makes a new class instance for each test, so every test starts from a
 * freshly built GameScene. Order matters within a test: positions are set before time runs, and
 * Press steps one frame so the scene can react before the next assertion.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

// The engine stand-in's world is shared state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// The field initializer runs once per test because xUnit builds a new instance for each test.
    /// </summary>
    private readonly GameScene scene = GameScene.Build();

    /// <summary>
    /// The tests treat this enemy as starting at 30 hp, so 30 minus hp is the damage it has taken.
    /// </summary>
    private Health Melee => scene.meleeEnemy.GetComponent<Health>();
    private string Shown => DebugUI.I.label.text;

    private static void Press(KeyControl key)
    {
        key.Press();
        // Stepping one frame lets the scene see the pressed key; assertions made straight after
        // Press rely on this.
        World.Run(World.FrameLength);
    }

    private void PlayerAt(float x, float y) => scene.player.transform.position = new Vector3(x, y, 0f);

    private static string Printed(System.Action act)
    {
        var output = new System.IO.StringWriter();
        var console = System.Console.Out;
        // Output is redirected only while the action runs. The finally restores the previous
        // writer even if the action throws, so later tests print normally.
        System.Console.SetOut(output);
        try { act(); }
        finally { System.Console.SetOut(console); }
        return output.ToString();
    }

    [Theory]
    [InlineData(PlayerMaskType.None, 6f, 2)]
    [InlineData(PlayerMaskType.Assassin, 10f, 1)]
    [InlineData(PlayerMaskType.Hunter, 8f, 1)]
    public void AttackHurtsTheEnemiesAheadByMask(PlayerMaskType mask, float damage, int targets)
    {
        var boss = scene.boss.GetComponent<Health>();
        scene.masks.currentMask = mask;
        // The boss is moved onto the melee enemy's spot, one unit above the player, so both stand
        // in the attack's reach.
        scene.boss.transform.position = new Vector3(-15f, 0f, 0f);
        PlayerAt(-15f, -1f);
        Press(Keyboard.current.spaceKey);
        World.Run(0.3f);
        // Total damage dealt to both enemies. Bare hands hit both for 6 each (12), Assassin hits
        // one for 10, and Hunter hits one for 8.
        Assert.Equal(damage * targets, 30f - Melee.hp + boss.maxHp - boss.hp);
    }

    [Fact]
    public void PunchMovesTheHandOutAndBack()
    {
        Vector3 rest = scene.punch.transform.localPosition;
        Assert.Contains("(sound: Punch)", Printed(() => Press(Keyboard.current.spaceKey)));
        World.Run(0.04f);
        Assert.True(scene.punch.transform.localPosition.y > rest.y);
        World.Run(0.2f);
        // The hand is expected back at exactly its rest height 0.24 s after the punch.
        Assert.Equal(rest.y, scene.punch.transform.localPosition.y);
    }

    [Fact]
    public void UltIsRefusedWithBareHands()
    {
        PlayerAt(-15f, -1f);
        Press(Keyboard.current.qKey);
        Assert.Equal("No Ultimate (Bare Hands)", Shown);
        World.Run(0.3f);
        Assert.Equal(30f, Melee.hp);
    }

    [Fact]
    public void AssassinUltSlashesThenCoolsDown()
    {
        scene.masks.currentMask = PlayerMaskType.Assassin;
        PlayerAt(-15f, -1f);
        Press(Keyboard.current.qKey);
        World.Run(0.1f);
        // The Assassin ult deals 16 damage (30 to 14). A second press within the cooldown is
        // refused with a message.
        Assert.Equal(14f, Melee.hp);
        Press(Keyboard.current.qKey);
        Assert.StartsWith("Assassin ULT cooldown", Shown);
        World.Run(4f);
        Assert.True(scene.combat.DoUlt());
    }

    [Fact]
    public void HunterUltStunsThenCoolsDown()
    {
        scene.masks.currentMask = PlayerMaskType.Hunter;
        PlayerAt(-15f, -1f);
        Press(Keyboard.current.qKey);
        World.Run(0.1f);
        Assert.Equal(16f, Melee.hp);
        Assert.True(scene.meleeEnemy.GetComponent<StunReceiver>().IsStunned);
        World.Run(5f);
        // After 5.1 s the Hunter ult is still cooling down; after 6.1 s it can be used again.
        Assert.False(scene.combat.DoUlt());
        Assert.StartsWith("Hunter ULT cooldown", Shown);
        World.Run(1f);
        Assert.True(scene.combat.DoUlt());
    }

    [Fact]
    public void UltCooldownsTickWhicheverMaskIsWorn()
    {
        scene.masks.currentMask = PlayerMaskType.Assassin;
        Assert.True(scene.combat.DoUlt());
        scene.masks.currentMask = PlayerMaskType.Hunter;
        // The Assassin cooldown runs out while the Hunter mask is worn, so swapping back allows
        // the ult at once.
        World.Run(4.1f);
        scene.masks.currentMask = PlayerMaskType.Assassin;
        Assert.True(scene.combat.DoUlt());
    }

    [Fact]
    public void StunnedEnemyStandsStillAndTheLongerStunWins()
    {
        var stun = scene.meleeEnemy.GetComponent<StunReceiver>();
        stun.ApplyStun(1f);
        // The shorter second stun must not cut short the 1 s stun. At 0.6 s the enemy is still
        // frozen; at 1.2 s the stun has ended and it moves toward the player below it.
        stun.ApplyStun(0.3f);
        PlayerAt(-15f, -5f);
        World.Run(0.6f);
        Assert.True(stun.stunIndicator.activeSelf);
        Assert.Equal(0f, scene.meleeEnemy.transform.position.y);
        World.Run(0.6f);
        Assert.False(stun.stunIndicator.activeSelf);
        Assert.True(scene.meleeEnemy.transform.position.y < 0f);
    }

    [Fact]
    public void StunnedPlayerKeysAreIgnored()
    {
        scene.playerStun.ApplyStun(1f);
        PlayerAt(-15f, -1f);
        Press(Keyboard.current.spaceKey);
        Assert.Equal(30f, Melee.hp);
        World.Run(1f);
        Press(Keyboard.current.spaceKey);
        // After the 1 s stun a bare-hand punch lands for 6 (30 to 24).
        Assert.Equal(24f, Melee.hp);
    }

    [Fact]
    public void MeleeEnemyChasesThenHitsThePlayerOnCooldown()
    {
        var ai = scene.meleeEnemy.GetComponent<EnemyAIController>();
        PlayerAt(-15f, -5f);
        World.Run(0.1f);
        Assert.Equal(EnemyAIController.State.Chase, ai.currentState);
        World.Run(1.5f);
        Assert.Equal(EnemyAIController.State.Attack, ai.currentState);
        float hp = scene.playerHealth.hp;
        // Within 1.6 s the enemy reaches the player and hits once for 8 (100 to 92). The next hit
        // comes 0.8 s later.
        Assert.Equal(92f, hp);
        World.Run(0.8f);
        Assert.Equal(hp - 8f, scene.playerHealth.hp);
    }

    [Fact]
    public void MeleeEnemyRunsAwayThenReturnsToSpawn()
    {
        var ai = scene.meleeEnemy.GetComponent<EnemyAIController>();
        // A player only 0.05 units from the enemy makes it switch to RunAway between 0.4 s and 0.6
        // s.
        PlayerAt(-15f, 0.05f);
        World.Run(0.4f);
        Assert.NotEqual(EnemyAIController.State.RunAway, ai.currentState);
        World.Run(0.2f);
        Assert.Equal(EnemyAIController.State.RunAway, ai.currentState);
        World.Run(0.5f);
        // A player this far away makes the enemy head back and go Idle within 0.1 units of its
        // spawn at (-15, 0).
        PlayerAt(-40f, 0f);
        World.Run(World.FrameLength);
        Assert.Equal(EnemyAIController.State.ReturnToSpawn, ai.currentState);
        World.Run(2f);
        Assert.Equal(EnemyAIController.State.Idle, ai.currentState);
        Assert.True(Vector2.Distance(scene.meleeEnemy.transform.position, new Vector2(-15f, 0f)) <= 0.1f);
    }

    [Fact]
    public void HunterStunsThenShootsAndKeepsItsDistance()
    {
        var hunter = scene.boss.GetComponent<HunterEnemyAI>();
        PlayerAt(15f, -6f);
        World.Run(1f);
        Assert.True(scene.playerStun.IsStunned);
        // Within 1 s the hunter stuns the player and deals 12 plus 8 damage. A further 8 lands by
        // 2.2 s, leaving 72.
        Assert.Equal(100f - 12f - 8f, scene.playerHealth.hp);
        World.Run(1.2f);
        Assert.Equal(72f, scene.playerHealth.hp);

        PlayerAt(15f, -2f);
        World.Run(0.5f);
        // When the player comes closer, the hunter moves away upward to keep its distance.
        Assert.True(scene.boss.transform.position.y > 0.5f);

        PlayerAt(15f, -40f);
        World.Run(0.1f);
        Assert.Equal(HunterEnemyAI.State.ReturnToSpawn, hunter.currentState);
        World.Run(10f);
        Assert.Equal(HunterEnemyAI.State.Idle, hunter.currentState);
    }

    [Fact]
    public void EnemyArrowPassesObjectsOffItsLayers()
    {
        scene.meleeEnemy.transform.position = new Vector3(10f, 0f, 0f);
        // The 5 s stun keeps the melee enemy still at x = 10, so it cannot chase or strike. The
        // player's hp must still drop while the enemy's stays at 30.
        scene.meleeEnemy.GetComponent<StunReceiver>().ApplyStun(5f);
        PlayerAt(5f, 0f);
        World.Run(1f);
        Assert.Equal(30f, Melee.hp);
        Assert.True(scene.playerHealth.hp < 100f);
    }

    [Fact]
    public void DefeatedEnemyDiesOnceAndIsDestroyed()
    {
        int deaths = 0;
        Melee.OnDied += () => deaths++;
        Melee.maskDropPrefab = World.Prefab("Mask");
        Melee.maskDropPrefab.tag = "MaskDrop";
        Assert.Contains("(sound: Death", Printed(() => Melee.TakeDamage(40f)));
        // The second hit lands after death. hp must stay clamped at 0, and OnDied must not fire
        // again.
        Melee.TakeDamage(5f);
        Assert.Equal(0f, Melee.hp);
        Assert.Equal(1, deaths);
        Assert.Equal("Enemy defeated", Shown);
        World.Run(World.FrameLength);
        // Destruction takes effect only after a frame has run. The mask drop appears at the
        // enemy's x of -15.
        Assert.Empty(Object.FindObjectsByType<EnemyAIController>(FindObjectsSortMode.None));
        Assert.Equal(-15f, GameObject.FindGameObjectWithTag("MaskDrop").transform.position.x);
    }

    [Fact]
    public void SoundWithoutClipWarns()
    {
        Assert.Contains("Warning", Printed(() => AudioManager.Instance.PlaySfx("Missing")));
    }

    [Fact]
    public void BossWavesEndInVictory()
    {
        var bar = scene.bossBar;
        Assert.Equal("Hunter Boss - Wave 1", bar.nameLabel.text);
        scene.boss.GetComponent<Health>().TakeDamage(15f);
        // The boss has 30 max hp, so 15 damage leaves the bar half full. Killing it hides the bar
        // until wave 2 spawns about 3 s later with a full bar.
        Assert.Equal(0.5f, bar.fill.fillAmount);
        scene.boss.GetComponent<Health>().TakeDamage(15f);
        Assert.False(bar.bar.activeSelf);

        World.Run(3.1f);
        var next = Object.FindFirstObjectByType<HunterEnemyAI>();
        Assert.NotNull(next);
        Assert.True(bar.bar.activeSelf);
        Assert.Equal("Hunter Boss - Wave 2", bar.nameLabel.text);
        Assert.Equal(1f, bar.fill.fillAmount);
        PlayerAt(15f, -6f);
        World.Run(1f);
        Assert.True(scene.playerHealth.hp < 100f);

        next.GetComponent<Health>().TakeDamage(30f);
        World.Run(1.9f);
        Assert.False(scene.winOverlay.activeSelf);
        World.Run(0.2f);
        // Victory appears between 1.9 s and 2.1 s after wave 2 dies.
        Assert.True(scene.winOverlay.activeSelf);
        Assert.Equal("Victory!", Shown);
        PlayerAt(-15f, -5f);
        World.Run(1f);
        // After victory the melee enemy no longer moves toward a nearby player.
        Assert.Equal(0f, scene.meleeEnemy.transform.position.y);
    }

    [Fact]
    public void CameraEasesAfterThePlayerKeepingItsDepth()
    {
        PlayerAt(3f, 4f);
        World.Run(0.05f);
        // After 0.05 s the camera is only part of the way to x = 3. After 1.05 s it sits on the
        // target to two decimals, and z stays at -10.
        Assert.InRange(scene.cameraFollow.transform.position.x, 0.1f, 2.9f);
        World.Run(1f);
        Assert.Equal(3f, scene.cameraFollow.transform.position.x, 2);
        Assert.Equal(4f, scene.cameraFollow.transform.position.y, 2);
        Assert.Equal(-10f, scene.cameraFollow.transform.position.z);
    }

    [Fact]
    public void CameraWithoutTargetDisablesItself()
    {
        var follow = new GameObject("Camera").AddComponent<CameraFollow>();
        World.Run(World.FrameLength);
        // A camera with no target turns itself off after one frame.
        Assert.False(follow.enabled);
    }

    [Fact]
    public void PlayerHealthStopsAtZero()
    {
        // 150 damage against 100 hp leaves 0, not a negative value.
        scene.playerHealth.TakeDamage(150f);
        Assert.Equal(0f, scene.playerHealth.hp);
        Assert.Equal("Player defeated", Shown);
    }
}

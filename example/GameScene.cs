/*
 * Builds the scene in code: each root object is created inactive, given its components and field
 * values (non-public ones by reflection), and activated only after all are wired, so Awake sees
 * finished objects. The hitbox and arrow are prefabs outside the scene, and a second hunter is
 * built on a prefab for the wave manager. Build resets the world first and returns after one frame
 * has run.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scene as its scene file would: objects, components and inspector values,
/// private [SerializeField] fields included. This is the host's part only; every rule is in src/.
/// </summary>
public class GameScene
{
    /// <summary>
    /// Layer masks are built from these as 1 &lt;&lt; layer: EnemyLayer 7 gives 128 and PlayerLayer
    /// 6 gives 64.
    /// </summary>
    public const int PlayerLayer = 6, EnemyLayer = 7;

    public GameObject player, meleeEnemy, boss, winOverlay;
    public PlayerCombat combat;
    public PlayerMaskController masks;
    public PlayerHealth playerHealth;
    public StunReceiver playerStun;
    public PunchEffect punch;
    public CameraFollow cameraFollow;
    public BossWaveManager waves;
    public BossHealthBarUI bossBar;

    /// <summary>
    /// Every object made by Root, in creation order. Build activates them in that order, so DebugUI
    /// and AudioManager awaken before the player and the enemies.
    /// </summary>
    private readonly List<GameObject> roots = new List<GameObject>();
    private Hitbox hitboxPrefab;
    private Projectile projectilePrefab;

    /// <summary>Empties the world, loads the scene and runs its first frame.</summary>
    public static GameScene Build()
    {
        // Clears the objects, coroutines and pending destroys left by an earlier build, and sets
        // the time scale back to 1.
        World.Reset();
        var scene = new GameScene();
        scene.Load();
        foreach (var root in scene.roots) root.SetActive(true);
        World.Run(World.FrameLength);
        return scene;
    }

    private void Load()
    {
        var ui = Root("DebugUI", 0f, 0f);
        ui.AddComponent<DebugUI>().label = ui.AddComponent<Text>();

        var audio = Root("AudioManager", 0f, 0f);
        audio.AddComponent<AudioSource>();
        audio.AddComponent<AudioManager>().clips = new[] { "Punch", "Dagger", "Arrow", "Death", "DeathV2" }
            .Select(n => AudioClip.Create(n, 1, 1, 44100, false)).ToArray();

        // A prefab is never live, so its components are not awoken here. Each clone made from it
        // awakens when it is instantiated into the active scene.
        var hitbox = World.Prefab("Hitbox");
        hitbox.AddComponent<SpriteRenderer>();
        hitbox.AddComponent<CircleCollider2D>();
        hitboxPrefab = hitbox.AddComponent<Hitbox>();

        var arrow = World.Prefab("Arrow");
        arrow.AddComponent<SpriteRenderer>();
        arrow.AddComponent<CircleCollider2D>().radius = 0.15f;
        projectilePrefab = arrow.AddComponent<Projectile>();

        player = Root("Player", 0f, 0f);
        player.tag = "Player";
        player.layer = PlayerLayer;
        player.AddComponent<CircleCollider2D>();
        masks = player.AddComponent<PlayerMaskController>();
        playerHealth = player.AddComponent<PlayerHealth>();
        playerStun = Stunnable(player);
        var looker = Child(player, "Looker", 0f, 0f);
        punch = Child(looker, "Hand", 0.3f, 0.3f).AddComponent<PunchEffect>();
        // The player root is still inactive, so no Awake has run yet and the order of the field
        // assignments below does not matter.
        combat = player.AddComponent<PlayerCombat>();
        combat.masks = masks;
        combat.hitboxPrefab = hitboxPrefab;
        combat.projectilePrefab = projectilePrefab;
        combat.lookerOrigin = looker.transform;
        combat.enemyLayers = 1 << EnemyLayer;
        combat.punchVisual = punch;
        player.AddComponent<InputRouter>();

        var camera = Root("Main Camera", 0f, 0f);
        camera.transform.position = new Vector3(0f, 0f, -10f);
        cameraFollow = camera.AddComponent<CameraFollow>();
        cameraFollow.target = player.transform;

        meleeEnemy = Enemy(Root("Melee Enemy", -15f, 0f));
        var melee = meleeEnemy.AddComponent<EnemyAIController>();
        melee.hitboxPrefab = hitboxPrefab;
        melee.playerLayer = 1 << PlayerLayer;
        // These fields are not public, so they are set by reflection through SetField.
        SetField(melee, "player", player.transform);
        SetField(melee, "lookerOrigin", Child(meleeEnemy, "Looker", 0f, 0f).transform);
        SetField(melee, "spawnPoint", Root("Melee Spawn", -15f, 0f).transform);

        boss = Hunter(Root("Hunter Boss", 15f, 0f));

        winOverlay = Root("WinOverlay", 0f, 0f);
        waves = Root("BossWaveManager", 0f, 0f).AddComponent<BossWaveManager>();
        // A second hunter built on a prefab. It is wired the same way as the scene boss, but is
        // never updated itself.
        waves.bossPrefab = Hunter(World.Prefab("Hunter Boss"));
        waves.bossSpawnPoint = Root("Boss Spawn", 15f, 0f).transform;
        waves.winOverlay = winOverlay;

        var hud = Root("BossHealthBar", 0f, 0f);
        var bar = Child(hud, "Bar", 0f, 0f);
        bossBar = hud.AddComponent<BossHealthBarUI>();
        bossBar.bar = bar;
        bossBar.nameLabel = bar.AddComponent<Text>();
        bossBar.fill = bar.AddComponent<Image>();
    }

    private GameObject Hunter(GameObject go)
    {
        Enemy(go).AddComponent<Rigidbody2D>();
        var hunter = go.AddComponent<HunterEnemyAI>();
        hunter.projectilePrefab = projectilePrefab;
        hunter.playerLayer = 1 << PlayerLayer;
        SetField(hunter, "lookerOrigin", Child(go, "Looker", 0f, 0f).transform);
        return go;
    }

    private static GameObject Enemy(GameObject go)
    {
        go.layer = EnemyLayer;
        go.AddComponent<CircleCollider2D>();
        go.AddComponent<Health>();
        Stunnable(go);
        return go;
    }

    private static StunReceiver Stunnable(GameObject go)
    {
        var stun = go.AddComponent<StunReceiver>();
        stun.stunIndicator = Child(go, "StunIndicator", 0f, 0.8f);
        return stun;
    }

    /// <summary>A scene root, kept inactive until the whole scene is loaded.</summary>
    private GameObject Root(string name, float x, float y)
    {
        // A new GameObject starts active. Switching it off at once keeps AddComponent from calling
        // Awake until Build activates the root.
        var go = new GameObject(name);
        go.SetActive(false);
        go.transform.position = new Vector3(x, y, 0f);
        roots.Add(go);
        return go;
    }

    /// <summary>
    /// SetParent keeps the world position, so the local offset is set afterwards. The child stays
    /// active and awakens with its parent.
    /// </summary>
    private static GameObject Child(GameObject parent, string name, float x, float y)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    /// <summary>
    /// Finds only non-public instance fields of the target's runtime type; private fields of its
    /// base classes are not found. An unknown name gives a null FieldInfo, so SetValue throws a
    /// NullReferenceException.
    /// </summary>
    private static void SetField(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}

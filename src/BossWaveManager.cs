/*
 * Runs a sequence of boss fights and ends it with a victory screen. At start it finds the boss
 * health bar UI and adopts any HunterEnemyAI already in the scene as the wave 1 boss; Start never
 * spawns a boss itself. It follows each boss through its Health.OnDied event. Each death
 * increments a counter, then either spawns the next boss from the prefab after a delay or, once
 * the count reaches totalWaves, shows the win overlay and pauses the game.
 */
using UnityEngine;
using System.Collections;

public class BossWaveManager : MonoBehaviour
{
    [Header("Boss Setup")]
    public GameObject bossPrefab;
    public Transform bossSpawnPoint;
    public string bossName = "Hunter Boss";
    
    [Header("Wave Config")]
    public int totalWaves = 2;
    /// <summary>
    /// Number of the boss currently being fought: set to 1 when a scene boss is adopted and
    /// incremented just before each spawned boss.
    /// </summary>
    private int currentWave = 0;
    private int bossesDefeated = 0;
    
    [Header("Spawn Delay")]
    public float delayBetweenWaves = 3f;
    
    [Header("UI")]
    public GameObject winOverlay;
    
    private BossHealthBarUI bossHud;
    private GameObject currentBoss;
    private bool hasWon = false;
    
    void Start()
    {
        bossHud = FindFirstObjectByType<BossHealthBarUI>();
        if (winOverlay != null)
            winOverlay.SetActive(false);
        
        if (currentBoss == null)
        {
            HunterEnemyAI existingBoss = FindFirstObjectByType<HunterEnemyAI>();
            if (existingBoss != null)
            {
                currentBoss = existingBoss.gameObject;
                // With totalWaves 2, the adopted boss is wave 1. Its death makes bossesDefeated 1,
                // which is below 2, so a second boss spawns as wave 2. That boss's death raises
                // the count to 2 and starts the win screen.
                currentWave = 1;
                SubscribeToBossDeath(currentBoss);
                ShowBossHealthBar(currentBoss);
                DebugUI.I?.Set($"Boss Wave {currentWave}/{totalWaves}");
            }
        }
    }
    
    void SubscribeToBossDeath(GameObject boss)
    {
        Health bossHealth = boss.GetComponent<Health>();
        if (bossHealth != null)
        {
            bossHealth.OnDied += OnBossDefeated;
        }
    }
    
    void OnBossDefeated()
    {
        bossesDefeated++;
        // Cleared so OnDestroy does not try to unsubscribe from a boss that has already died.
        currentBoss = null;
        
        DebugUI.I?.Set($"Boss {bossesDefeated}/{totalWaves} defeated!");
        
        // Uses >= so that a totalWaves of 0 or less makes the first boss death a win.
        if (bossesDefeated >= totalWaves)
        {
            StartCoroutine(ShowWinScreen());
        }
        else
        {
            StartCoroutine(SpawnNextWave());
        }
    }
    
    IEnumerator SpawnNextWave()
    {
        yield return new WaitForSeconds(delayBetweenWaves);
        
        // Incremented before SpawnBoss so the health bar label built in ShowBossHealthBar shows
        // the new wave number.
        currentWave++;
        SpawnBoss();
        
        DebugUI.I?.Set($"Boss Wave {currentWave}/{totalWaves}");
    }
    
    void SpawnBoss()
    {
        if (bossPrefab == null)
        {
            Debug.LogError("Boss prefab not assigned!");
            return;
        }
        
        // Without a spawn point, the boss appears at the world origin.
        Vector3 spawnPos = bossSpawnPoint != null ? bossSpawnPoint.position : Vector3.zero;
        currentBoss = Instantiate(bossPrefab, spawnPos, Quaternion.identity);
        
        SubscribeToBossDeath(currentBoss);
        ShowBossHealthBar(currentBoss);
    }
    
    void ShowBossHealthBar(GameObject boss)
    {
        if (bossHud == null)
            return;
        
        Health bossHealth = boss.GetComponent<Health>();
        if (bossHealth != null)
        {
            string displayName = $"{bossName} - Wave {currentWave}";
            bossHud.Show(bossHealth, displayName);
        }
    }
    
    IEnumerator ShowWinScreen()
    {
        hasWon = true;
        
        // Real-time pause of 2 seconds between the final death and the overlay, while game time
        // still runs.
        yield return new WaitForSeconds(2f);
        
        if (winOverlay != null)
        {
            winOverlay.SetActive(true);
            // Game time freezes only when an overlay exists to show; without one, the game keeps
            // running after victory.
            Time.timeScale = 0f;
        }
        
        DebugUI.I?.Set("Victory!");
    }
    
    void OnDestroy()
    {
        if (currentBoss != null)
        {
            Health bossHealth = currentBoss.GetComponent<Health>();
            if (bossHealth != null)
            {
                // Detaches the handler so a boss that outlives this manager does not call back
                // into a destroyed object.
                bossHealth.OnDied -= OnBossDefeated;
            }
        }
    }
}

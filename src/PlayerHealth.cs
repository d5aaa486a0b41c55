using UnityEngine;

/// <summary>
/// The player's health; enemy hitboxes and arrows lower it, never below 0.
/// </summary>
public class PlayerHealth : MonoBehaviour
{
    public float maxHp = 100f;
    public float hp;

    void Awake()
    {
        hp = maxHp;
    }

    public void TakeDamage(float dmg)
    {
        // Already-defeated players ignore further hits, as enemies' Health does.
        if (hp <= 0) return;
        hp = Mathf.Max(0f, hp - dmg);
        DebugUI.I?.Set($"Player hit: {hp:0}/{maxHp:0}");

        if (hp <= 0) DebugUI.I?.Set("Player defeated");
    }
}

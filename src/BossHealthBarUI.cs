using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Boss bar: shows a boss's name and a fill that follows its health, and hides when it dies.
/// </summary>
public class BossHealthBarUI : MonoBehaviour
{
    public GameObject bar;
    public Text nameLabel;
    public Image fill;

    private Health boss;

    void Awake()
    {
        bar.SetActive(false);
    }

    public void Show(Health health, string displayName)
    {
        if (boss != null)
        {
            boss.OnChanged -= SetFill;
            boss.OnDied -= Hide;
        }
        boss = health;
        boss.OnChanged += SetFill;
        boss.OnDied += Hide;

        nameLabel.text = displayName;
        SetFill(health.hp, health.maxHp);
        bar.SetActive(true);
    }

    void SetFill(float current, float max)
    {
        fill.fillAmount = current / max;
    }

    void Hide()
    {
        bar.SetActive(false);
    }
}

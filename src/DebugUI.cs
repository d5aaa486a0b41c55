using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On-screen line for what just happened; each text is also logged.
/// </summary>
public class DebugUI : MonoBehaviour
{
    public static DebugUI I { get; private set; }

    public Text label;

    void Awake()
    {
        I = this;
    }

    public void Set(string text)
    {
        label.text = text;
        Debug.Log(text);
    }
}

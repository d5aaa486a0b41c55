/*
 * Counts a stun timer down each frame, exposes it through IsStunned, and shows or hides an
 * indicator object to match.
 */
using UnityEngine;

public class StunReceiver : MonoBehaviour
{
    public GameObject stunIndicator;

    private float stunRemaining;

    public bool IsStunned => stunRemaining > 0f;

    public void ApplyStun(float duration)
    {
        // Overlapping stuns take the longer duration rather than adding up. With 2 seconds left,
        // ApplyStun(1) keeps 2.
        stunRemaining = Mathf.Max(stunRemaining, duration);
    }

    void Update()
    {
        stunIndicator.SetActive(IsStunned);

        if (stunRemaining > 0f)
            stunRemaining -= Time.deltaTime;
    }
}

using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Routes the attack key (Space) and the ult key (Q) to this object's PlayerCombat, and ignores
/// both while its StunReceiver is stunned.
/// </summary>
public class InputRouter : MonoBehaviour
{
    private PlayerCombat combat;
    private StunReceiver stun;

    private void Start()
    {
        combat = GetComponent<PlayerCombat>();
        stun = GetComponent<StunReceiver>();
    }

    void Update()
    {
        if (stun != null && stun.IsStunned) return;

        var keyboard = Keyboard.current;
        if (keyboard.spaceKey.wasPressedThisFrame) combat.DoAttack();
        if (keyboard.qKey.wasPressedThisFrame) combat.DoUlt();
    }
}

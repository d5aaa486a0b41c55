/*
 * An asset made from the editor's Create menu that bundles one mask's display identity with its
 * combat, cooldown and penalty tuning numbers.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "MaskData", menuName = "Scriptable Objects/MaskData")]
public class MaskData : ScriptableObject
{
    public string id;
    public string displayName;
    public Color  uiColor;

    public float basicDamage;
    public float basicCooldown;

    public float ultDamage;
    public float ultCooldown;

    public float exhaustionDuration;

    public float stayPenaltyDelay;
    public float penaltyDps;
    public float penaltyMoveMult;
    public float swapCleanse;

    public MaskType type;
}

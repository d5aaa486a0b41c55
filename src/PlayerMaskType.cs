/// <summary>
/// The mask the player wears; PlayerCombat picks the attack and ult by it.
/// </summary>
public enum PlayerMaskType
{
    None,
    Assassin,
    Hunter
}

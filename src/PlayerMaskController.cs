using UnityEngine;

/// <summary>
/// Holds the mask the player wears; set in the scene.
/// </summary>
public class PlayerMaskController : MonoBehaviour
{
    public PlayerMaskType currentMask = PlayerMaskType.None;
}

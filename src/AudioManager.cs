/*
 * Plays a clip on this object's AudioSource, taking the first entry in clips whose name matches
 * exactly; an unknown name only logs a warning. Awake stores this object in the static Instance,
 * replacing any earlier one.
 */
using UnityEngine;

/// <summary>
/// Plays sound effects by clip name on this object's AudioSource.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance { get; private set; }

    public AudioClip[] clips;

    private AudioSource source;

    void Awake()
    {
        Instance = this;
        source = GetComponent<AudioSource>();
    }

    public void PlaySfx(string clipName)
    {
        foreach (var clip in clips)
        {
            if (clip.name == clipName)
            {
                source.PlayOneShot(clip);
                return;
            }
        }
        Debug.LogWarning($"AudioManager: no clip named {clipName}");
    }
}

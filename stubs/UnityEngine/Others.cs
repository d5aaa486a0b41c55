// Stand-in for the Unity engine, written for this project: sprites, audio, UI labels and fills,
// keyboard keys and the scene-management namespace.
namespace UnityEngine
{
    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    public class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name };
    }

    public class AudioSource : Behaviour
    {
        /// <summary>There is no sound device: playing writes the clip's name to the log.</summary>
        public void PlayOneShot(AudioClip clip) => Debug.Log($"(sound: {clip.name})");
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        public float fillAmount = 1f;
    }
}

namespace UnityEngine.InputSystem
{
    public class Keyboard
    {
        public static Keyboard current { get; } = new Keyboard();
        public KeyControl spaceKey { get; } = new KeyControl();
        public KeyControl qKey { get; } = new KeyControl();
    }

    public class KeyControl
    {
        int pressedFrame = -1;

        public bool wasPressedThisFrame => pressedFrame == Time.frameCount;

        /// <summary>Stand-in only: the key is down for the next frame that runs.</summary>
        public void Press() => pressedFrame = Time.frameCount + 1;
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Nothing in the project loads scenes; this only gives the namespace a type.</summary>
    public static class SceneManager { }
}

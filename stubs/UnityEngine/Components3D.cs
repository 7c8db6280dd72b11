// Stand-in for Unity (UnityEngine): 3-D, audio, animation and camera components. They keep the values
// set on them and do nothing else (no rendering, physics or sound).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material shared, instance;
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get => shared; set { shared = value; instance = null; } }
        // Like Unity: the first read makes a per-renderer copy of the shared material.
        public Material material
        {
            get
            {
                if (instance == null || instance.destroyed)
                {
                    instance = shared != null ? new Material(shared) { name = shared.name + " (Instance)" } : new Material("Default-Material (Instance)");
                    shared = instance;
                }
                return instance;
            }
            set { shared = value; instance = value; }
        }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position)
        {
            // Any index past the end grows the array here, and the position count follows. Unity's
            // LineRenderer instead requires positionCount to be set first and does not grow on its
            // own.
            if (index >= positions.Length) System.Array.Resize(ref positions, index + 1);
            positions[index] = position;
        }
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }
    public class CapsuleCollider : Collider { }

    public sealed class Rigidbody : Component
    {
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public Vector3 position { get => transform != null ? transform.position : default; set { if (transform != null) transform.position = value; } }
        /// <summary>
        /// Here the move is applied to the transform at once. Unity's MovePosition moves the body
        /// during the next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) => this.position = position;
    }

    public sealed class ParticleSystem : Component
    {
        public Color startColor { get; set; } = Color.white;
        public float startSize { get; set; } = 1f;
    }

    public sealed class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        public string lastPlayed { get; private set; }
        /// <summary>
        /// No clip is played here, so isPlaying never turns true and the call always returns true.
        /// Unity returns false when it has no animation by that name.
        /// </summary>
        public bool Play(string animation) { lastPlayed = animation; return true; }
        public void Stop() { isPlaying = false; }
    }

    public class Animator : Behaviour
    {
        [System.NonSerialized] Dictionary<string, object> parameters = new Dictionary<string, object>();
        [System.NonSerialized] List<string> triggers = new List<string>();
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public void SetTrigger(string name) => triggers.Add(name);
        public void ResetTrigger(string name) => triggers.Remove(name);
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;
        // stand-in only: the triggers set so far, oldest first
        public IReadOnlyList<string> standInTriggers => triggers;
        public void Play(string stateName) => parameters["$state"] = stateName;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = clip != null && clip.length > 0; }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// Both overloads do nothing here and leave isPlaying unchanged, whereas Unity plays the
        /// clip over whatever is already playing.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        /// <summary>
        /// Unity creates a temporary object that plays the clip and then destroys itself. In this
        /// stub nothing is created and nothing is played.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    public class Camera : Behaviour
    {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public Color backgroundColor { get; set; }

        // The active, enabled camera tagged MainCamera, else one named "Main Camera".
        public static Camera main
        {
            get
            {
                var cams = GameObject.live.Where(g => !g.destroyed && g.activeInHierarchy)
                    .Select(g => g.GetComponent<Camera>()).Where(c => c != null && c.enabled).ToList();
                // The fallback to the object name is not Unity's: Unity goes by the MainCamera tag
                // only and gives null when no camera carries it.
                return cams.FirstOrDefault(c => c.go.tag == "MainCamera") ?? cams.FirstOrDefault(c => c.go.name == "Main Camera");
            }
        }
    }

    public sealed class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
        public bool isRootCanvas => !(transform?.parent is RectTransform) || transform.parent.GetComponentInParent<Canvas>() == null;
    }
}

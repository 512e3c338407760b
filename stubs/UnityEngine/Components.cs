// Stand-in for Unity's animation, audio, rendering, camera and UI components. None of them draws or
// sounds: each keeps a record of what would be seen or heard.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Animator : Behaviour {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        /// The state last played.
        public string state { get; private set; }
        public void Play(string stateName, int layer = -1, float normalizedTime = 0) { state = stateName; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        /// <summary>
        /// The trigger stays set here; Unity resets a trigger once a transition consumes it.
        /// </summary>
        public void SetTrigger(string name) { parameters[name] = true; }
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) ? (float)v : 0;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && (bool)v;
    }

    public class AudioClip : Object {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name };
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        /// Every clip played as a one-shot, in order.
        public readonly List<AudioClip> oneShots = new List<AudioClip>();
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop; in Unity it turns false when a non-looping clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { oneShots.Add(clip); }
    }

    public class Sprite : Object { }

    public class Material : Object {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Material() { }
        public Material(Material source) { name = source.name; colors = new Dictionary<string, Color>(source.colors); }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : Color.white;
        public void SetColor(string name, Color value) { colors[name] = value; }
    }

    public class Renderer : Behaviour {
        public Material sharedMaterial;
        Material instance;
        /// This renderer's own copy of its shared material, made on first use; it becomes the shared one.
        public Material material =>
            instance ?? (instance = sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial));
        /// <summary>
        /// A box of the transform's lossy scale at its position; Unity takes renderer bounds from
        /// the drawn geometry.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }

    public class LineRenderer : Renderer {
        readonly Vector3[] positions = new Vector3[2];
        public float startWidth, endWidth;
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public class ParticleSystem : Component {
        public bool isPlaying { get; private set; } = true;
        public int particleCount { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// The count only grows here; Unity's particles die when their lifetime runs out.
        /// </summary>
        public void Emit(int count) { particleCount += count; }
    }

    public class Camera : Behaviour {
        public float fieldOfView = 60;
        public Color backgroundColor;
        public int cullingMask = -1;
        /// The active, enabled camera tagged MainCamera.
        public static Camera main => Engine.components.OfType<Camera>()
            .FirstOrDefault(c => !c.destroyed && c.enabled && c.tag == "MainCamera" && c.gameObject.activeInHierarchy);
    }
}

namespace UnityEngine.UI {
    public class Graphic : Behaviour {
        public Color color = Color.white;
    }
    public class Text : Graphic {
        public string text = "";
    }
    public class Image : Graphic { }
    public class GridLayoutGroup : Behaviour { }
}

namespace UnityEngine.Audio {
    public class AudioMixerSnapshot : Object { }

    public class AudioMixer : Object {
        /// The snapshot the last transition went to.
        public AudioMixerSnapshot snapshot { get; private set; }
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach) {
            // Jumps straight to the heaviest snapshot; Unity blends all of them by weight over
            // timeToReach.
            snapshot = snapshots[System.Array.IndexOf(weights, weights.Max())];
        }
    }
}

namespace UnityEngine.Events {
    public delegate void UnityAction();
}

namespace UnityEngine.EventSystems {
    public interface ICancelHandler { }
}

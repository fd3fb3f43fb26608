// Stand-in for Unity's camera, renderers, sprites, textures, text meshes, animators and assets (plain data holders).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
namespace UnityEngine;

public enum FilterMode { Bilinear = 1 }
public enum TextureWrapMode { Repeat = 0 }
public enum TextAlignment { Center = 1 }

public static class Screen
{
    /// <summary>
    /// Fixed at 720 by 1280; Unity reports the real screen size.
    /// </summary>
    public static int width { get; } = 720;
    public static int height { get; } = 1280;
}

public class Camera : Behaviour
{
    public float orthographicSize { get; set; } = 5;
    public float aspect => (float)Screen.width / Screen.height;
    public static Camera main => EngineLoop.live.OfType<Camera>().FirstOrDefault(c => !c.destroyed && c._enabled && c.go.activeInHierarchy && c.CompareTag("MainCamera"));
    public Vector3 ScreenToWorldPoint(Vector3 s)
    {
        var p = transform.position;
        return new Vector3(p.x + (s.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect, p.y + (s.y / Screen.height - 0.5f) * 2 * orthographicSize, p.z + s.z);
    }
}

public class Renderer : Component
{
    public bool enabled { get; set; } = true;
    public int sortingOrder { get; set; }
    /// <summary>
    /// Counts a renderer as visible when it lies inside the main camera's orthographic box; Unity
    /// uses whether it was actually rendered by any camera.
    /// </summary>
    public bool isVisible
    {
        get
        {
            var cam = Camera.main;
            if (!enabled || !go.activeInHierarchy || cam == null) return false;
            Vector3 d = transform.position - cam.transform.position;
            return Math.Abs(d.x) <= cam.orthographicSize * cam.aspect && Math.Abs(d.y) <= cam.orthographicSize;
        }
    }
}

public class MeshRenderer : Renderer { }

public class SpriteRenderer : Renderer
{
    public Sprite sprite { get; set; }
}

public class Sprite : Object
{
    public Bounds bounds { get; } = new Bounds { size = new Vector3(1, 1, 0) };
}

public class Texture : Object
{
    /// <summary>
    /// Every texture reports 2 by 2 here, whatever image it came from, unlike Unity.
    /// </summary>
    public int width { get; } = 2;
    public int height { get; } = 2;
    public FilterMode filterMode { get; } = FilterMode.Bilinear;
    public int anisoLevel { get; } = 1;
    public TextureWrapMode wrapMode { get; }
    public float mipMapBias { get; }
}

public class Texture2D : Texture { }

public class TextMesh : Component
{
    public string text { get; set; } = "";
    public float characterSize { get; set; } = 1;
    public Color color { get; set; } = Color.white;
    public TextAlignment alignment { get; set; }
    internal override void OnAttached() { if (go.GetComponent<Renderer>() == null) go.AddComponent<MeshRenderer>(); }
}

public class TextAsset : Object
{
    public byte[] bytes { get; }
    public string text => Encoding.UTF8.GetString(bytes);
    public TextAsset() : this(new byte[0]) { }
    public override string ToString() => text;
    public TextAsset(byte[] bytes) { this.bytes = bytes; }
}

public class ScriptableObject : Object { }

public abstract class StateMachineBehaviour : ScriptableObject
{
    public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
}

public class RuntimeAnimatorController : Object { }

public struct AnimatorStateInfo
{
    readonly string state;
    public AnimatorStateInfo(string state) { this.state = state; }
    public bool IsName(string name) => state != null && (name == state || name.EndsWith("." + state));
}

public class Animator : Behaviour
{
    [NonSerialized] public readonly HashSet<string> Triggers = new HashSet<string>();
    [NonSerialized] public readonly Dictionary<string, object> Parameters = new Dictionary<string, object>();
    public string State { get; private set; }
    public RuntimeAnimatorController runtimeAnimatorController { get; set; }
    public void Play(string state) => Play(state, -1);
    public void Play(string state, int layer) => State = state;
    public void SetTrigger(string name) => Triggers.Add(name);
    public void SetBool(string name, bool v) => Parameters[name] = v;
    public void SetFloat(string name, float v) => Parameters[name] = v;
    public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo(State);
    public void Rebind() { State = null; Triggers.Clear(); Parameters.Clear(); }
}

public class AnimationClip : Object { }
public class Animation : Behaviour { }

public class AudioClip : Object { public float length { get; } = 1; }

public class AudioSource : Behaviour
{
    public static readonly List<string> Played = new List<string>();
    public AudioClip clip { get; set; }
    public float volume { get; set; } = 1;
    public bool loop { get; set; }
    public void Play() { if (clip != null) Played.Add(clip.name); }
}

public class Canvas : Behaviour
{
    public bool overrideSorting { get; set; }
    public int sortingOrder { get; set; }
    internal override void OnAttached() => go.AddComponent(typeof(RectTransform));
}

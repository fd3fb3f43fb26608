// Stand-in for Unity's Object/GameObject/Component model (plain, runs the scripts' lifecycle).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
namespace UnityEngine;

public class Object
{
    string _name = "";
    internal bool destroyed;
    public virtual string name { get => _name; set => _name = value; }
    static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
    public static implicit operator bool(Object o) => !Dead(o);
    public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public override bool Equals(object o) => ReferenceEquals(this, o) || (o == null && destroyed);
    public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
    /// <summary>
    /// Uses the short type name, giving "Player (Transform)"; Unity prints the full type name, as
    /// in "Player (UnityEngine.Transform)".
    /// </summary>
    public override string ToString() => name + " (" + GetType().Name + ")";
    public static void Destroy(Object obj) => EngineLoop.QueueDestroy(obj, 0);
    public static void Destroy(Object obj, float t) => EngineLoop.QueueDestroy(obj, t);
    public static void DontDestroyOnLoad(Object obj)
    {
        var go = obj as GameObject ?? (obj as Component)?.gameObject;
        // Marks the root of the hierarchy as kept even when given a child object, whereas Unity
        // applies DontDestroyOnLoad only to root objects and warns for others.
        if (go != null) go.transform.root.gameObject.keep = true;
    }
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, position, rotation);
    public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null);
    public static T FindObjectOfType<T>() where T : Object =>
        EngineLoop.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
    public static T[] FindObjectsOfType<T>() where T : Object =>
        EngineLoop.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();

    // Instantiate: copies the hierarchy, then the fields Unity would serialize, re-pointing inner references.
    static Object Clone(Object orig, Vector3? pos, Quaternion? rot)
    {
        if (orig is not GameObject && orig is not Component)
        {
            var o = (Object)orig.MemberwiseClone();
            o.name = orig.name + "(Clone)";
            return o;
        }
        var src = orig as GameObject ?? ((Component)orig).gameObject;
        var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        var root = CopyTree(src.transform, null, map).gameObject;
        root.name = src.name + "(Clone)";
        root.transform.localPosition = pos ?? src.transform.position;
        root.transform.localRotation = rot ?? src.transform.rotation;
        foreach (var kv in map.ToList())
            if (kv.Key is Component c && c is not Transform) CopyFields(c, kv.Value, c.GetType(), map);
        EngineLoop.WakeTree(root);
        return (Object)map[orig];
    }

    static Transform CopyTree(Transform s, Transform parent, Dictionary<object, object> map)
    {
        var sg = s.gameObject;
        var go = new GameObject(sg.name) { tag = sg.tag };
        if (s is RectTransform sr) ((RectTransform)go.AddComponent(typeof(RectTransform))).sizeDelta = sr.sizeDelta;
        var t = go.transform;
        go.selfActive = sg.selfActive;
        t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
        t._parent = parent; parent?.children.Add(t);
        map[sg] = go; map[s] = t;
        foreach (var c in sg.components)
        {
            if (c is Transform) continue;
            var nc = (Component)Activator.CreateInstance(c.GetType(), true);
            nc.go = go;
            go.components.Add(nc);
            if (nc is Behaviour nb) { nb._enabled = ((Behaviour)c)._enabled; EngineLoop.live.Add(nb); }
            map[c] = nc;
        }
        foreach (var ch in s.children) CopyTree(ch, t, map);
        return t;
    }

    static readonly object Skip = new object();
    static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
    {
        for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly) continue;
                // Private fields declared in types from this stub assembly are copied even without
                // SerializeField, which Unity would not serialize; only types from other
                // assemblies follow the public-or-SerializeField rule.
                if (t.Assembly != typeof(Object).Assembly && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                var v = Remap(f.GetValue(from), map);
                if (v != Skip) f.SetValue(to, v);
            }
    }

    static object Remap(object v, Dictionary<object, object> map)
    {
        switch (v)
        {
            case null: return null;
            case Object o: return map.TryGetValue(o, out var m) ? m : o;
            case string: return v;
            case Array a:
                var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
                return na;
            case Delegate: case IDictionary: return Skip;
            case IList l when v.GetType().IsGenericType:
                var nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (var e in l) nl.Add(Remap(e, map));
                return nl;
            case IEnumerable: return Skip;
        }
        var t = v.GetType();
        // Any struct is returned as a plain value copy, including one without Serializable, which
        // Unity does not serialize and so does not carry into the clone.
        if (!t.IsClass) return v;
        if (!t.IsDefined(typeof(SerializableAttribute)) || t.GetConstructor(Type.EmptyTypes) == null) return Skip;
        var copy = Activator.CreateInstance(t);
        CopyFields(v, copy, t, map);
        return copy;
    }
}

public sealed class GameObject : Object
{
    internal readonly List<Component> components = new List<Component>();
    internal bool keep, selfActive = true;
    public string tag { get; set; } = "Untagged";
    public Transform transform { get; internal set; }
    public GameObject gameObject => this;
    public GameObject() : this("New Game Object") { }
    public GameObject(string name)
    {
        this.name = name;
        transform = new Transform { go = this };
        components.Add(transform);
        EngineLoop.objects.Add(this);
    }
    public bool CompareTag(string t) => tag == t;
    public bool activeSelf => selfActive;
    public bool activeInHierarchy => !destroyed && selfActive && (transform._parent == null || transform._parent.gameObject.activeInHierarchy);
    public void SetActive(bool value)
    {
        if (selfActive == value) return;
        bool was = activeInHierarchy;
        selfActive = value;
        if (was != activeInHierarchy) EngineLoop.ActivationChanged(this, !was);
    }
    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public Component AddComponent(Type type)
    {
        if (type == typeof(Transform)) return transform;
        if (type == typeof(RectTransform))
        {
            if (transform is RectTransform) return transform;
            var old = transform;
            var rt = new RectTransform { go = this, _parent = old._parent };
            rt.localPosition = old.localPosition; rt.localRotation = old.localRotation; rt.localScale = old.localScale;
            rt.children.AddRange(old.children);
            foreach (var ch in rt.children) ch._parent = rt;
            if (old._parent != null) old._parent.children[old._parent.children.IndexOf(old)] = rt;
            components[components.IndexOf(old)] = rt;
            transform = rt;
            return rt;
        }
        if ((type == typeof(Canvas) || type == typeof(Rigidbody2D)) && GetComponent(type) != null)
        {
            Debug.LogWarning("Can't add another " + type.Name + " to " + name);
            return null;
        }
        var c = (Component)Activator.CreateInstance(type, true);
        EngineLoop.Attach(this, c);
        return c;
    }
    public T GetComponent<T>() { foreach (var c in components) if (c is T t) return t; return default; }
    public T[] GetComponents<T>() => components.OfType<T>().ToArray();
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
        !includeInactive && !activeInHierarchy ? new T[0] : GetComponents<T>().Concat(transform.children.SelectMany(ch => ch.go.GetComponentsInChildren<T>(includeInactive))).ToArray();
    public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
    public T GetComponentInChildren<T>(bool includeInactive = false)
    {
        if (!includeInactive && !activeInHierarchy) return default;
        foreach (var c in components) if (c is T t) return t;
        foreach (var ch in transform.children)
            if (ch.go.GetComponentInChildren<T>(includeInactive) is T t && t != null) return t;
        return default;
    }
    public static GameObject Find(string name)
    {
        var parts = name.TrimStart('/').Split('/');
        foreach (var go in EngineLoop.objects.ToArray())
        {
            if (go.name != parts[0] || !go.activeInHierarchy || (name.StartsWith("/") && go.transform._parent != null)) continue;
            if (parts.Length == 1) return go;
            var t = go.transform.Find(string.Join("/", parts.Skip(1)));
            if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
        }
        return null;
    }
    public static GameObject FindGameObjectWithTag(string tag) => EngineLoop.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
}

public class Component : Object
{
    internal GameObject go;
    public GameObject gameObject => go;
    public Transform transform => go?.transform;
    public override string name { get => go?.name; set => go.name = value; }
    public string tag { get => go.tag; set => go.tag = value; }
    public bool CompareTag(string t) => go.CompareTag(t);
    public T GetComponent<T>() => go.GetComponent<T>();
    public Component GetComponent(Type type) => go.GetComponent(type);
    public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
    internal virtual void OnAttached() { }
}

public class Behaviour : Component
{
    internal bool _enabled = true, awakened, started, startQueued;
    public bool enabled
    {
        get => _enabled;
        set
        {
            if (_enabled == value) return;
            _enabled = value;
            if (!awakened || destroyed || !go.activeInHierarchy) return;
            if (value) EngineLoop.Enable(this); else EngineLoop.Call(this, "OnDisable");
        }
    }
}

public class MonoBehaviour : Behaviour
{
    public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCo(this, routine);
    public Coroutine StartCoroutine(string methodName, object value = null) =>
        StartCoroutine((IEnumerator)EngineLoop.Call(this, methodName, value, false));
    public void StopCoroutine(IEnumerator routine) => EngineLoop.StopCo(c => c.owner == this && c.root == routine);
    public void StopAllCoroutines() => EngineLoop.StopCo(c => c.owner == this);
    public void Invoke(string methodName, float time) => EngineLoop.timers.Add((this, methodName, EngineLoop.Now + time));
}

public class Transform : Component, IEnumerable
{
    internal Transform _parent;
    internal readonly List<Transform> children = new List<Transform>();
    public Vector3 localPosition { get; set; }
    public Vector3 localScale { get; set; } = Vector3.one;
    public Quaternion localRotation { get; set; } = Quaternion.identity;
    public Vector3 position
    {
        get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
        set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
    }
    public Quaternion rotation
    {
        get => _parent == null ? localRotation : _parent.rotation * localRotation;
        set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
    }
    public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
    public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
    public Vector3 InverseTransformPoint(Vector3 p) => Div(Quaternion.Inverse(rotation) * (p - position), lossyScale);
    static float Div(float a, float b) => b == 0 ? 0 : a / b;
    static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z));
    public Transform parent { get => _parent; set => SetParent(value, true); }
    public void SetParent(Transform p) => SetParent(p, true);
    public void SetParent(Transform p, bool worldPositionStays)
    {
        if (ReferenceEquals(p, null) || p.destroyed) p = null;
        if (ReferenceEquals(p, _parent)) return;
        Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
        bool was = go.activeInHierarchy;
        _parent?.children.Remove(this);
        _parent = p;
        p?.children.Add(this);
        if (worldPositionStays)
        {
            position = wp; rotation = wr;
            localScale = p == null ? ws : Div(ws, p.lossyScale);
        }
        if (was != go.activeInHierarchy) EngineLoop.ActivationChanged(go, !was);
    }
    public Transform root { get { var t = this; while (t._parent != null) t = t._parent; return t; } }
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    public Transform Find(string n)
    {
        var t = this;
        foreach (var part in n.Split('/'))
            if ((t = t.children.FirstOrDefault(c => c.go.name == part)) == null) return null;
        return t;
    }
    public Transform FindChild(string n) => Find(n);
    public void SetAsFirstSibling() => SetSiblingIndex(0);
    public int GetSiblingIndex() => _parent == null ? 0 : _parent.children.IndexOf(this);
    public void SetSiblingIndex(int index)
    {
        if (_parent == null) return;
        var l = _parent.children;
        l.Remove(this);
        l.Insert(Math.Clamp(index, 0, l.Count), this);
    }
    /// <summary>
    /// Enumerates a snapshot of the children, so reparenting during a foreach does not change the
    /// loop; Unity's enumerator reads children by index from the live list.
    /// </summary>
    public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
}

public class RectTransform : Transform
{
    public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
}

[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
public class MissingReferenceException : Exception { public MissingReferenceException(string m) : base(m) { } }

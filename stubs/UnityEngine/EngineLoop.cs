// Stand-in for Unity's player loop: frames, lifecycle calls, coroutines, Invoke timers, destroys, scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
namespace UnityEngine;

public static class EngineLoop
{
    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<Behaviour> live = new List<Behaviour>();
    internal static readonly List<(MonoBehaviour owner, string method, float due)> timers = new List<(MonoBehaviour, string, float)>();
    static readonly List<Behaviour> pendingStart = new List<Behaviour>();
    static readonly List<Coroutine> coroutines = new List<Coroutine>();
    static readonly List<(Object obj, float due)> destroyQueue = new List<(Object, float)>();
    static readonly List<string> sceneOrder = new List<string>();
    static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
    static readonly List<AsyncOperation> sceneOps = new List<AsyncOperation>();
    static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
    static string pendingScene;
    internal static float dt = 1f / 60f;
    internal static int frameCount;
    internal static bool endOfFrame;
    public static float Now { get; private set; }
    public static event Action<float> TweenStep;
    public static event Action EveryUpdateStep;
    public static readonly List<Exception> Errors = new List<Exception>();

    public static void RegisterScene(string name, Action build)
    {
        if (!scenes.ContainsKey(name)) sceneOrder.Add(name);
        scenes[name] = build;
    }

    public static void Run(float seconds)
    {
        for (int i = 0, n = (int)Math.Round(seconds * 60); i < n; i++) Frame(1f / 60f);
    }

    public static void Frame(float deltaTime = 1f / 60f)
    {
        dt = deltaTime; Now += deltaTime; frameCount++;
        RunStarts();
        // FixedUpdate runs exactly once per frame whatever deltaTime is, and physics is stepped
        // once with the whole frame delta, while Unity runs FixedUpdate zero or more times per
        // frame to keep a fixed timestep.
        Phase("FixedUpdate");
        Physics2D.Step(deltaTime);
        // No LateUpdate phase follows, so LateUpdate methods are never called, unlike Unity, which
        // calls them after Update every frame.
        Phase("Update");
        StepCoroutines();
        foreach (var t in timers.Where(t => t.due <= Now + 1e-5f).ToArray())
            if (timers.Remove(t) && t.owner) Call(t.owner, t.method);
        Guard(() => TweenStep?.Invoke(deltaTime));
        Guard(() => EveryUpdateStep?.Invoke());
        endOfFrame = true;
        StepCoroutines();
        endOfFrame = false;
        foreach (var d in destroyQueue.ToArray())
            if (d.due <= Now + 1e-5f) { destroyQueue.Remove(d); DestroyNow(d.obj); }
        if (pendingScene != null) LoadScene();
        Input.EndFrame();
    }

    public static void Reset()
    {
        for (int i = 0; i < 5 && objects.Count > 0; i++)
            foreach (var go in objects.Where(g => g.transform._parent == null).ToArray()) DestroyNow(go);
        objects.Clear(); live.Clear(); timers.Clear(); pendingStart.Clear(); coroutines.Clear(); destroyQueue.Clear();
        sceneOps.Clear(); pendingScene = null; Errors.Clear(); Now = 0; frameCount = 0;
        Application.loadedLevel = -1; Application.loadedLevelName = "";
        Physics2D.contacts.Clear();
        Input.EndFrame();
        Application.OpenedUrls.Clear(); Application.QuitRequested = false;
        AndroidJavaObject.Calls.Clear(); Handheld.VibrateCount = 0; AudioSource.Played.Clear();
    }

    internal static AsyncOperation RequestScene(string name)
    {
        var op = new AsyncOperation();
        if (!scenes.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' is not registered"); op.isDone = true; return op; }
        pendingScene = name;
        sceneOps.Add(op);
        return op;
    }

    static void LoadScene()
    {
        var name = pendingScene;
        pendingScene = null;
        foreach (var go in objects.Where(g => g.transform._parent == null && !g.keep).ToArray()) DestroyNow(go);
        Application.loadedLevel = sceneOrder.IndexOf(name);
        Application.loadedLevelName = name;
        Guard(scenes[name]);
        foreach (var op in sceneOps) op.isDone = true;
        sceneOps.Clear();
    }

    static void Guard(Action a)
    {
        try { a(); } catch (Exception e) { Report(e); }
    }

    static void Report(Exception e)
    {
        if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
        Errors.Add(e);
        Debug.LogError(e);
    }

    static void Phase(string name)
    {
        foreach (var b in live.ToArray())
            if (b.started && b._enabled && !b.destroyed && b.go.activeInHierarchy) Call(b, name);
    }

    static void RunStarts()
    {
        for (int i = 0; i < 10 && pendingStart.Count > 0; i++)
        {
            var list = pendingStart.ToArray();
            pendingStart.Clear();
            foreach (var b in list)
            {
                b.startQueued = false;
                if (b.started || b.destroyed || !b._enabled || !b.go.activeInHierarchy) continue;
                b.started = true;
                Call(b, "Start");
            }
        }
    }

    static MethodInfo Find(Type type, string name)
    {
        if (methods.TryGetValue((type, name), out var m)) return m;
        for (var t = type; t != null && m == null; t = t.BaseType)
            m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
        return methods[(type, name)] = m;
    }

    internal static object Call(Behaviour b, string name, object arg = null, bool autoCoroutine = true)
    {
        var m = Find(b.GetType(), name);
        if (m == null) return null;
        try
        {
            var r = m.Invoke(b, m.GetParameters().Length == 1 ? new[] { arg } : null);
            // Any message method returning an IEnumerator is run as a coroutine, Awake and Update
            // included, while Unity reports a script error for a coroutine Awake or Update and
            // allows it only for Start and some event messages.
            if (autoCoroutine && r is IEnumerator e && b is MonoBehaviour mb) mb.StartCoroutine(e);
            return r;
        }
        catch (Exception e) { Report(e); return null; }
    }

    internal static void Attach(GameObject go, Component c)
    {
        c.go = go;
        go.components.Add(c);
        c.OnAttached();
        if (c is Behaviour b)
        {
            live.Add(b);
            if (go.activeInHierarchy) Wake(b);
        }
    }

    static void Wake(Behaviour b)
    {
        b.awakened = true;
        Call(b, "Awake");
        if (b._enabled && !b.destroyed && b.go.activeInHierarchy) Enable(b);
    }

    internal static void Enable(Behaviour b)
    {
        Call(b, "OnEnable");
        if (!b.started && !b.startQueued) { b.startQueued = true; pendingStart.Add(b); }
    }

    internal static void WakeTree(GameObject go)
    {
        if (!go.activeInHierarchy) return;
        foreach (var c in go.components.ToArray())
            if (c is Behaviour b && !b.awakened && !b.destroyed) Wake(b);
        foreach (var ch in go.transform.children.ToArray()) WakeTree(ch.gameObject);
    }

    internal static void ActivationChanged(GameObject go, bool active)
    {
        foreach (var c in go.components.ToArray())
        {
            if (c is not Behaviour b || b.destroyed) continue;
            if (active) { if (!b.awakened) Wake(b); else if (b._enabled) Enable(b); }
            else
            {
                if (b.awakened && b._enabled) Call(b, "OnDisable");
                StopCo(x => x.owner == b);
            }
        }
        foreach (var ch in go.transform.children.ToArray())
            if (ch.gameObject.selfActive && !ch.destroyed) ActivationChanged(ch.gameObject, active);
    }

    internal static void QueueDestroy(Object obj, float delay)
    {
        if (obj) destroyQueue.Add((obj, Now + delay));
    }

    internal static void DestroyNow(Object obj)
    {
        if (!obj) return;
        if (obj is Transform) obj = ((Transform)obj).gameObject;
        if (obj is GameObject go)
        {
            var all = new List<GameObject>();
            void Walk(Transform t) { all.Add(t.gameObject); foreach (var ch in t.children) Walk(ch); }
            Walk(go.transform);
            var actives = all.Select(g => g.activeInHierarchy).ToArray();
            for (int i = 0; i < all.Count; i++)
                foreach (var b in all[i].components.OfType<Behaviour>().ToArray())
                    if (actives[i] && b.awakened && b._enabled) Call(b, "OnDisable");
            foreach (var g in all)
                foreach (var b in g.components.OfType<Behaviour>().ToArray())
                    if (b.awakened) Call(b, "OnDestroy");
            foreach (var g in all)
            {
                foreach (var c in g.components) Kill(c);
                g.destroyed = true;
                objects.Remove(g);
            }
            go.transform._parent?.children.Remove(go.transform);
        }
        else if (obj is Component c)
        {
            if (c is Behaviour b && b.awakened)
            {
                if (b._enabled && b.go.activeInHierarchy) Call(b, "OnDisable");
                Call(b, "OnDestroy");
            }
            c.go.components.Remove(c);
            Kill(c);
        }
        else obj.destroyed = true;
    }

    static void Kill(Component c)
    {
        c.destroyed = true;
        if (c is Behaviour b) { live.Remove(b); StopCo(x => x.owner == b); }
    }

    internal static Coroutine StartCo(MonoBehaviour owner, IEnumerator routine)
    {
        if (!owner.go.activeInHierarchy)
        {
            Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
            return null;
        }
        var c = new Coroutine { owner = owner, root = routine };
        c.stack.Push(routine);
        coroutines.Add(c);
        Advance(c);
        return c;
    }

    internal static void StopCo(Predicate<Coroutine> match)
    {
        foreach (var c in coroutines) if (match(c)) c.done = true;
    }

    static void Advance(Coroutine c)
    {
        while (!c.done)
        {
            if (c.stack.Count == 0) { c.done = true; return; }
            var top = c.stack.Peek();
            bool more;
            try { more = top.MoveNext(); }
            catch (Exception e) { Report(e); c.done = true; return; }
            if (!more) { c.stack.Pop(); continue; }
            var y = top.Current;
            if (y is IEnumerator ie) { c.stack.Push(ie); continue; }
            c.wait = y; c.frame = frameCount; c.atEnd = endOfFrame;
            if (y is WaitForSeconds w) c.until = Now + w.seconds;
            return;
        }
    }

    static bool Ready(Coroutine c)
    {
        if (c.wait is WaitForEndOfFrame) return endOfFrame && (c.frame < frameCount || !c.atEnd);
        if (endOfFrame || c.frame >= frameCount) return false;
        return c.wait switch
        {
            WaitForSeconds _ => Now >= c.until - 1e-5f,
            Coroutine o => o.done,
            AsyncOperation a => a.isDone,
            _ => true
        };
    }

    static void StepCoroutines()
    {
        foreach (var c in coroutines.ToArray())
        {
            if (!c.done && (!c.owner || !c.owner.go.activeInHierarchy)) c.done = true;
            if (!c.done && Ready(c)) Advance(c);
        }
        coroutines.RemoveAll(c => c.done);
    }
}

public class YieldInstruction { }
public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
public sealed class WaitForEndOfFrame : YieldInstruction { }
/// <summary>
/// Only isDone is offered, while Unity's AsyncOperation also has progress, priority and
/// allowSceneActivation.
/// </summary>
public class AsyncOperation : YieldInstruction
{
    public bool isDone { get; internal set; }
}
public sealed class Coroutine : YieldInstruction
{
    internal MonoBehaviour owner;
    internal IEnumerator root;
    internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
    internal bool done, atEnd;
    internal object wait;
    internal int frame;
    internal float until;
}
public abstract class CustomYieldInstruction : IEnumerator
{
    public abstract bool keepWaiting { get; }
    public object Current => null;
    public bool MoveNext() => keepWaiting;
    public void Reset() { }
}

public static class Time
{
    /// <summary>
    /// This stays the frame's delta even inside FixedUpdate, where Unity returns fixedDeltaTime,
    /// and no other Time members are offered.
    /// </summary>
    public static float deltaTime => EngineLoop.dt;
}

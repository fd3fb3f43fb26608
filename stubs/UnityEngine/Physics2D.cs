// Stand-in for Unity's 2D physics: bodies move by velocity, circle/box overlaps raise collision events, walls bounce.
using System;
using System.Collections.Generic;
using System.Linq;
namespace UnityEngine;

public class Rigidbody2D : Component
{
    internal Vector2 force;
    public Vector2 velocity { get; set; }
    public bool isKinematic { get; set; }
    public float gravityScale { get; set; } = 1;
    public float mass { get; set; } = 1;
    // Forces gather here; the next physics step adds force * dt / mass to velocity.
    public void AddForce(Vector2 f) { force += f; }
    internal bool Dynamic => !isKinematic;
}

public class Collider2D : Behaviour
{
    public bool isTrigger { get; set; }
    public Rigidbody2D attachedRigidbody => GetComponent<Rigidbody2D>();
    internal Vector2 Center => transform.TransformPoint(Vector3.zero);
    internal float Scale { get { var s = transform.lossyScale; return Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
}

public class CircleCollider2D : Collider2D
{
    public float radius { get; set; } = 0.5f;
    internal float WorldRadius => radius * Scale;
}

public class BoxCollider2D : Collider2D
{
    public Vector2 size { get; set; } = new Vector2(1, 1);
    internal Vector2 Half { get { var s = transform.lossyScale; return new Vector2(size.x * Math.Abs(s.x), size.y * Math.Abs(s.y)) / 2; } }
}

public class Collision2D
{
    public Collider2D collider { get; internal set; }
    public GameObject gameObject => collider.gameObject;
}

public static class Physics2D
{
    public static Vector2 gravity { get; } = new Vector2(0, -9.81f);
    internal static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

    static bool Usable(Collider2D c) => !c.destroyed && c._enabled && c.go.activeInHierarchy;
    static List<Collider2D> All() => EngineLoop.live.OfType<Collider2D>().Where(Usable).ToList();

    internal static void Step(float dt)
    {
        foreach (var go in EngineLoop.objects.ToArray())
            if (go.activeInHierarchy)
                foreach (var rb in go.components.OfType<Rigidbody2D>().ToArray())
                {
                    if (!rb.Dynamic) { rb.force = Vector2.zero; continue; }
                    rb.velocity += (gravity * rb.gravityScale + rb.force / rb.mass) * dt;
                    rb.force = Vector2.zero;
                    rb.transform.position += (Vector3)(rb.velocity * dt);
                }
        var cols = All();
        var now = new HashSet<(Collider2D, Collider2D)>();
        for (int i = 0; i < cols.Count; i++)
            for (int j = i + 1; j < cols.Count; j++)
            {
                Collider2D a = cols[i], b = cols[j];
                if (!Usable(a) || !Usable(b) || a.go == b.go) continue;
                Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                if (ra == null && rb == null || ra == rb) continue;
                bool trigger = a.isTrigger || b.isTrigger;
                bool dynA = ra != null && ra.Dynamic, dynB = rb != null && rb.Dynamic;
                if (!trigger && !dynA && !dynB) continue;
                if (!Overlap(a, b)) continue;
                now.Add((a, b));
                if (!trigger)
                {
                    if (dynA && !dynB) Bounce(a, ra, b);
                    else if (dynB && !dynA) Bounce(b, rb, a);
                }
                if (contacts.Contains((a, b))) continue;
                // Trigger overlaps raise no message here, unlike Unity, which sends
                // OnTriggerEnter2D; no Stay or Exit messages are sent for either kind of contact.
                if (!trigger)
                {
                    Send(a.go, "OnCollisionEnter2D", new Collision2D { collider = b });
                    Send(b.go, "OnCollisionEnter2D", new Collision2D { collider = a });
                }
            }
        contacts = now;
    }

    static void Send(GameObject go, string method, object arg)
    {
        foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
            if (!mb.destroyed) EngineLoop.Call(mb, method, arg);
    }

    static Vector2 Closest(BoxCollider2D box, Vector2 p)
    {
        Vector2 c = box.Center, h = box.Half;
        return new Vector2(Math.Clamp(p.x, c.x - h.x, c.x + h.x), Math.Clamp(p.y, c.y - h.y, c.y + h.y));
    }

    static bool Overlap(Collider2D a, Collider2D b)
    {
        if (a is BoxCollider2D && b is CircleCollider2D) (a, b) = (b, a);
        if (a is CircleCollider2D ca)
        {
            if (b is CircleCollider2D cb) return Vector2.Distance(ca.Center, cb.Center) < ca.WorldRadius + cb.WorldRadius;
            if (b is BoxCollider2D bb) return Vector2.Distance(ca.Center, Closest(bb, ca.Center)) < ca.WorldRadius;
        }
        // Boxes are treated as axis-aligned, ignoring transform rotation, whereas Unity's
        // BoxCollider2D turns with its object.
        if (a is BoxCollider2D ba && b is BoxCollider2D bx)
        {
            Vector2 d = ba.Center - bx.Center, h = ba.Half + bx.Half;
            return Math.Abs(d.x) < h.x && Math.Abs(d.y) < h.y;
        }
        return false;
    }

    // A dynamic circle touching a static box is pushed out and its velocity reflected along the contact normal.
    static void Bounce(Collider2D mover, Rigidbody2D body, Collider2D wall)
    {
        if (mover is not CircleCollider2D c || wall is not BoxCollider2D box) return;
        Vector2 p = c.Center, q = Closest(box, p), d = p - q, n;
        float r = c.WorldRadius, pen;
        if (d.magnitude > 1e-6f) { n = d.normalized; pen = r - d.magnitude; }
        else
        {
            Vector2 off = p - box.Center, h = box.Half;
            float px = h.x - Math.Abs(off.x), py = h.y - Math.Abs(off.y);
            n = px < py ? new Vector2(Math.Sign(off.x) >= 0 ? 1 : -1, 0) : new Vector2(0, Math.Sign(off.y) >= 0 ? 1 : -1);
            pen = r + Math.Min(px, py);
        }
        body.transform.position += (Vector3)(n * (pen + 1e-4f));
        float vn = Vector2.Dot(body.velocity, n);
        // Reflects the full normal speed, a perfect bounce; Unity's default material has zero
        // bounciness and removes the normal speed instead of rebounding.
        if (vn < 0) body.velocity -= n * (2 * vn);
    }

    public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
    {
        var probe = new GameObject("probe");
        EngineLoop.objects.Remove(probe);
        probe.transform.position = point;
        var circle = new CircleCollider2D { go = probe, radius = radius };
        return All().Where(c => Overlap(circle, c)).ToArray();
    }

    public static Collider2D OverlapPoint(Vector2 point) => OverlapCircleAll(point, 1e-4f).FirstOrDefault();
}

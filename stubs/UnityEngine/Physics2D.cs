// Stand-in for the Unity engine: plain 2D physics. Box, circle and polygon colliders are world-space shapes tested
// once per physics step (after FixedUpdate); trigger and collision enter/exit, Rigidbody2D.MovePosition, BoxCast.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

/// <summary>
/// Base of the 2D colliders. Only pairs where at least one collider belongs to a Rigidbody2D (on its object or a
/// parent), and not both to the same one, are tested.
/// </summary>
public abstract class Collider2D : Behaviour
{
    [SerializeField] private bool m_IsTrigger;
    [SerializeField] private Vector2 m_Offset;

    public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
    public Vector2 offset { get => m_Offset; set => m_Offset = value; }
    public Rigidbody2D attachedRigidbody => gameObject.GetComponentInParent<Rigidbody2D>(true);
    internal bool Live => !destroyed && enabled && gameObject.activeInHierarchy;
    internal abstract Shape WorldShape();
    internal Shape Polygon(IEnumerable<Vector2> local) => new Shape(local.Select(p => (Vector2)transform.TransformPoint(p + offset)).ToArray());
}

/// <summary>Rectangle collider (size around offset).</summary>
public class BoxCollider2D : Collider2D
{
    [SerializeField] private Vector2 m_Size = Vector2.one;

    public Vector2 size { get => m_Size; set => m_Size = value; }
    internal override Shape WorldShape() => Polygon(Shape.Box(m_Size, 0f));
}

/// <summary>Circle collider (radius around offset, scaled by the larger of the x and y scales).</summary>
public class CircleCollider2D : Collider2D
{
    [SerializeField] private float m_Radius = 0.5f;

    public float radius { get => m_Radius; set => m_Radius = value; }

    internal override Shape WorldShape()
    {
        Vector3 s = transform.lossyScale;
        return new Shape(transform.TransformPoint(offset), m_Radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)));
    }
}

/// <summary>Polygon collider with one path of points ("points"), tested as a convex shape.</summary>
public class PolygonCollider2D : Collider2D
{
    [SerializeField] private Vector2[] m_Points = Shape.Box(Vector2.one, 0f);

    public Vector2[] points { get => (Vector2[])m_Points.Clone(); set => m_Points = (Vector2[])value.Clone(); }

    /// <summary>Sets the points; only path 0 is kept.</summary>
    public void SetPath(int index, Vector2[] path)
    {
        if (index == 0) points = path;
    }

    internal override Shape WorldShape() => Polygon(m_Points);
}

/// <summary>
/// 2D body (no gravity or velocity here). MovePosition moves it in the next physics step, stopping where one of
/// its solid colliders starts to overlap a solid collider without a body, so fast bodies do not pass thin walls.
/// </summary>
public class Rigidbody2D : Component
{
    [SerializeField] private float m_GravityScale = 1f;
    [SerializeField] private bool m_IsKinematic;
    internal Vector2? target;

    public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
    public void MovePosition(Vector2 position) => target = position;
}

/// <summary>A contact between two colliders.</summary>
public struct ContactPoint2D
{
    public Vector2 point { get; internal set; }
    public Vector2 normal { get; internal set; }
}

/// <summary>
/// A collision as one side sees it: collider is the other side; the contact point is the other collider's
/// outline point nearest to this collider's centre.
/// </summary>
public class Collision2D
{
    public Collider2D collider { get; internal set; }
    public Collider2D otherCollider { get; internal set; }
    public ContactPoint2D[] contacts { get; internal set; }
    public GameObject gameObject => collider.gameObject;
    public Transform transform => collider.transform;
}

/// <summary>Result of a cast; true when something was hit.</summary>
public struct RaycastHit2D
{
    public Collider2D collider { get; internal set; }
    public Vector2 point { get; internal set; }
    public Vector2 normal { get; internal set; }
    public float distance { get; internal set; }
    public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
}

/// <summary>World-space shape of a collider: a convex polygon or a circle, with its bounds.</summary>
internal sealed class Shape
{
    internal readonly Vector2[] pts;
    internal readonly Vector2 center, min, max;
    internal readonly float radius;

    internal Shape(Vector2[] pts)
    {
        this.pts = pts.Length > 0 ? pts : new[] { Vector2.zero };
        min = new Vector2(this.pts.Min(p => p.x), this.pts.Min(p => p.y));
        max = new Vector2(this.pts.Max(p => p.x), this.pts.Max(p => p.y));
        center = new Vector2(this.pts.Average(p => p.x), this.pts.Average(p => p.y));
    }

    internal Shape(Vector2 c, float r)
    {
        center = c;
        radius = r;
        min = c - new Vector2(r, r);
        max = c + new Vector2(r, r);
    }

    /// <summary>Corners of a rectangle of this size around zero, rotated by angle degrees.</summary>
    internal static Vector2[] Box(Vector2 size, float angle)
    {
        Quaternion q = Quaternion.AngleAxis(angle, Vector3.forward);
        float x = size.x / 2f, y = size.y / 2f;
        return new[] { new Vector2(-x, -y), new Vector2(x, -y), new Vector2(x, y), new Vector2(-x, y) }.Select(p => (Vector2)(q * p)).ToArray();
    }

    /// <summary>Whether two shapes overlap (touching counts); polygons by separating axes.</summary>
    internal static bool Overlap(Shape a, Shape b)
    {
        if (a.max.x < b.min.x || b.max.x < a.min.x || a.max.y < b.min.y || b.max.y < a.min.y) return false;
        if (a.pts == null && b.pts == null) return (a.center - b.center).magnitude <= a.radius + b.radius;
        if (a.pts == null || b.pts == null)
        {
            Shape c = a.pts == null ? a : b, p = a.pts == null ? b : a;
            return p.Contains(c.center) || (p.Closest(c.center) - c.center).magnitude <= c.radius;
        }
        return !Separated(a, b) && !Separated(b, a);
    }

    private static bool Separated(Shape a, Shape b)
    {
        for (int i = 0; i < a.pts.Length; i++)
        {
            Vector2 e = a.pts[(i + 1) % a.pts.Length] - a.pts[i], axis = new Vector2(-e.y, e.x);
            if (e.sqrMagnitude < 1e-12f) continue;
            if (a.pts.Max(p => Vector2.Dot(p, axis)) < b.pts.Min(p => Vector2.Dot(p, axis)) || b.pts.Max(p => Vector2.Dot(p, axis)) < a.pts.Min(p => Vector2.Dot(p, axis))) return true;
        }
        return false;
    }

    private bool Contains(Vector2 p)
    {
        bool inside = false;
        for (int i = 0, j = pts.Length - 1; i < pts.Length; j = i++)
        {
            if ((pts[i].y > p.y) != (pts[j].y > p.y) && p.x < (pts[j].x - pts[i].x) * (p.y - pts[i].y) / (pts[j].y - pts[i].y) + pts[i].x) inside = !inside;
        }
        return inside;
    }

    /// <summary>The point of the outline nearest to p.</summary>
    internal Vector2 Closest(Vector2 p)
    {
        if (pts == null) return (p - center).sqrMagnitude < 1e-12f ? center + new Vector2(0f, radius) : center + (p - center).normalized * radius;
        Vector2 best = pts[0];
        for (int i = 0; i < pts.Length; i++)
        {
            Vector2 a = pts[i], e = pts[(i + 1) % pts.Length] - a;
            Vector2 q = a + e * (e.sqrMagnitude < 1e-12f ? 0f : Mathf.Clamp01(Vector2.Dot(p - a, e) / e.sqrMagnitude));
            if ((q - p).sqrMagnitude < (best - p).sqrMagnitude) best = q;
        }
        return best;
    }
}

/// <summary>2D physics: the step the frame loop runs, and BoxCast.</summary>
public static class Physics2D
{
    public const int DefaultRaycastLayers = ~(1 << 2);
    private static Dictionary<(int, int), (Collider2D a, Collider2D b, bool trigger)> touching = new Dictionary<(int, int), (Collider2D, Collider2D, bool)>();

    /// <summary>
    /// Whether casts report colliders they start inside. Off here, as the game's physics settings need: the
    /// shot casts from where it touches the reflector it has just hit.
    /// </summary>
    public static bool queriesStartInColliders { get; set; }

    internal static void Reset() => touching.Clear();

    private static List<Collider2D> LiveColliders() =>
        EngineHost.AllObjects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<Collider2D>()).Where(c => c.Live).ToList();

    private static (int, int) Key(Collider2D a, Collider2D b) => (Math.Min(a.GetInstanceID(), b.GetInstanceID()), Math.Max(a.GetInstanceID(), b.GetInstanceID()));

    /// <summary>
    /// Moves bodies to their MovePosition targets, then finds new and ended overlaps and sends the messages.
    /// </summary>
    internal static void Step()
    {
        var cols = LiveColliders();
        var bodyOf = cols.ToDictionary(c => c, c => c.attachedRigidbody);
        foreach (var rb in EngineHost.AllObjects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<Rigidbody2D>()).Where(r => r.target.HasValue))
        {
            Sweep(rb, cols, bodyOf);
        }
        var shapes = cols.ToDictionary(c => c, c => c.WorldShape());
        var now = new Dictionary<(int, int), (Collider2D a, Collider2D b, bool trigger)>();
        for (int i = 0; i < cols.Count; i++)
        {
            for (int j = i + 1; j < cols.Count; j++)
            {
                Collider2D a = cols[i], b = cols[j];
                if ((bodyOf[a] == null && bodyOf[b] == null) || bodyOf[a] == bodyOf[b] || !Shape.Overlap(shapes[a], shapes[b])) continue;
                now[Key(a, b)] = (a, b, a.isTrigger || b.isTrigger);
            }
        }
        var old = touching;
        touching = now;
        foreach (var (a, b, trigger) in now.Where(p => !old.ContainsKey(p.Key)).Select(p => p.Value))
        {
            Send(a, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? b : Collision(a, b, shapes));
            Send(b, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? a : Collision(b, a, shapes));
        }
        foreach (var (a, b, trigger) in old.Where(p => !now.ContainsKey(p.Key)).Select(p => p.Value))
        {
            Send(a, trigger ? "OnTriggerExit2D" : "OnCollisionExit2D", trigger ? b : new Collision2D { collider = b, otherCollider = a, contacts = new ContactPoint2D[0] });
            Send(b, trigger ? "OnTriggerExit2D" : "OnCollisionExit2D", trigger ? a : new Collision2D { collider = a, otherCollider = b, contacts = new ContactPoint2D[0] });
        }
    }

    /// <summary>
    /// Moves a body to its target in steps of half its size; stops where a solid collider starts to overlap it.
    /// </summary>
    private static void Sweep(Rigidbody2D rb, List<Collider2D> cols, Dictionary<Collider2D, Rigidbody2D> bodyOf)
    {
        Vector2 from = rb.position, to = rb.target.Value;
        rb.target = null;
        var solids = cols.Where(c => bodyOf[c] == rb && !c.isTrigger).ToList();
        var walls = cols.Where(c => bodyOf[c] == null && !c.isTrigger && !solids.Any(o => touching.ContainsKey(Key(c, o)))).Select(c => c.WorldShape()).ToList();
        float extent = solids.Count == 0 ? 0f : solids.Select(c => c.WorldShape()).Min(s => Math.Min(s.max.x - s.min.x, s.max.y - s.min.y));
        int n = walls.Count == 0 || solids.Count == 0 ? 1 : Math.Min(1000, Math.Max(1, (int)Math.Ceiling((to - from).magnitude / Math.Max(extent * 0.5f, 1e-3f))));
        for (int i = 1; i <= n; i++)
        {
            rb.position = Vector3.Lerp(from, to, (float)i / n);
            if (solids.Any(s => walls.Any(w => Shape.Overlap(s.WorldShape(), w)))) return;
        }
    }

    private static Collision2D Collision(Collider2D self, Collider2D other, Dictionary<Collider2D, Shape> shapes)
    {
        Vector2 c = shapes[self].center, p = shapes[other].Closest(c);
        var contact = new ContactPoint2D { point = p, normal = (c - p).normalized };
        return new Collision2D { collider = other, otherCollider = self, contacts = new[] { contact } };
    }

    /// <summary>
    /// Sends a physics message to the scripts of the collider's object, and of its body's object (also disabled
    /// scripts, as Unity does).
    /// </summary>
    private static void Send(Collider2D receiver, string message, object arg)
    {
        var rb = receiver.attachedRigidbody;
        foreach (var go in new[] { receiver.gameObject, rb != null && rb.gameObject != receiver.gameObject ? rb.gameObject : null })
        {
            foreach (var mb in go?.components.OfType<MonoBehaviour>().ToArray() ?? new MonoBehaviour[0])
            {
                if (!mb.destroyed && go.activeInHierarchy && !receiver.destroyed) Messages.Call(mb, message, arg);
            }
        }
    }

    /// <summary>
    /// Sweeps a box (size, rotated by angle degrees) from origin along direction and returns the first collider
    /// on the mask's layers that it touches (triggers too); colliders the box starts in count only when
    /// queriesStartInColliders is on.
    /// </summary>
    public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
    {
        var corners = Shape.Box(size, angle);
        Shape Box(Vector2 c) => new Shape(corners.Select(p => c + p).ToArray());
        var cols = LiveColliders().Where(c => ((1 << c.gameObject.layer) & layerMask) != 0).ToList();
        var shapes = cols.Select(c => c.WorldShape()).ToList();
        if (!queriesStartInColliders)
        {
            var start = Box(origin);
            for (int i = cols.Count - 1; i >= 0; i--)
            {
                if (Shape.Overlap(start, shapes[i])) { cols.RemoveAt(i); shapes.RemoveAt(i); }
            }
        }
        if (cols.Count == 0) return default;
        Vector2 dir = direction.normalized;
        float maxDist = float.IsInfinity(distance) ? 1000f : Math.Max(0f, distance);
        float step = Math.Max(Math.Min(size.x, size.y) * 0.25f, maxDist / 1000f);
        List<int> Hits(float d) => Enumerable.Range(0, cols.Count).Where(i => Shape.Overlap(Box(origin + dir * d), shapes[i])).ToList();
        for (float d = 0f, prev = 0f; ; prev = d, d = Math.Min(d + step, maxDist))
        {
            var hits = Hits(d);
            if (hits.Count > 0)
            {
                for (int k = 0; k < 10 && d > prev; k++)
                {
                    float mid = (prev + d) / 2f;
                    var h = Hits(mid);
                    if (h.Count > 0) { d = mid; hits = h; } else prev = mid;
                }
                Vector2 c = origin + dir * d;
                int best = hits.OrderBy(i => (shapes[i].Closest(c) - c).sqrMagnitude).First();
                Vector2 p = shapes[best].Closest(c);
                Vector2 n = (c - p).sqrMagnitude > 1e-12f ? (c - p).normalized : -dir;
                return new RaycastHit2D { collider = cols[best], point = p, normal = n, distance = d };
            }
            if (d >= maxDist) return default;
        }
    }
}

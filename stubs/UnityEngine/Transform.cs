// Stand-in for the Unity engine: Transform (hierarchy, local and world position, rotation and scale).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

/// <summary>
/// Position, rotation and scale of a GameObject relative to its parent; enumerating it gives the children.
/// </summary>
public class Transform : Component, IEnumerable
{
    internal readonly List<Transform> children = new List<Transform>();
    private Transform parentTransform;

    public Vector3 localPosition { get; set; }
    public Quaternion localRotation { get; set; } = Quaternion.identity;
    public Vector3 localScale { get; set; } = Vector3.one;

    /// <summary>World position; setting it keeps the parent.</summary>
    public Vector3 position
    {
        get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
        set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
    }

    public Quaternion rotation
    {
        get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
        set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
    }

    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

    public Vector3 localEulerAngles
    {
        get => localRotation.eulerAngles;
        set => localRotation = Quaternion.Euler(value);
    }

    /// <summary>World scale (the product of the scales up the hierarchy).</summary>
    public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

    public Vector3 up => rotation * Vector3.up;
    public Vector3 right => rotation * Vector3.right;

    /// <summary>Point from this transform's local space to world space.</summary>
    public Vector3 TransformPoint(Vector3 p)
    {
        Vector3 q = localPosition + localRotation * Vector3.Scale(localScale, p);
        return parentTransform == null ? q : parentTransform.TransformPoint(q);
    }

    /// <summary>Point from world space to this transform's local space.</summary>
    public Vector3 InverseTransformPoint(Vector3 p)
    {
        Vector3 q = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
        Vector3 r = Quaternion.Inverse(localRotation) * (q - localPosition);
        return new Vector3(Div(r.x, localScale.x), Div(r.y, localScale.y), Div(r.z, localScale.z));
    }

    private static float Div(float a, float b) => b == 0f ? 0f : a / b;

    /// <summary>Parent transform; setting it keeps the world position, rotation and scale.</summary>
    public Transform parent { get => parentTransform; set => SetParent(value, true); }

    public void SetParent(Transform p) => SetParent(p, true);

    /// <summary>
    /// Moves under a new parent, keeping world values when worldPositionStays, else the local ones.
    /// Activation changes send Awake/OnEnable or OnDisable.
    /// </summary>
    public void SetParent(Transform p, bool worldPositionStays)
    {
        bool was = gameObject.activeInHierarchy;
        SetParentRaw(p, worldPositionStays);
        bool now = gameObject.activeInHierarchy;
        if (!was && now) EngineHost.Activate(gameObject);
        else if (was && !now) EngineHost.Deactivate(gameObject);
    }

    internal void SetParentRaw(Transform p, bool keepWorld)
    {
        if (p == parentTransform) return;
        Vector3 wp = position, ws = lossyScale;
        Quaternion wr = rotation;
        parentTransform?.children.Remove(this);
        parentTransform = p;
        p?.children.Add(this);
        if (!keepWorld) return;
        position = wp;
        rotation = wr;
        Vector3 ps = p == null ? Vector3.one : p.lossyScale;
        localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
    }

    internal void DetachFromParent()
    {
        parentTransform?.children.Remove(this);
        parentTransform = null;
    }

    public Transform root => parentTransform == null ? this : parentTransform.root;

    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    /// <summary>A child by name, or by path "Child/GrandChild" (inactive ones too).</summary>
    public Transform Find(string path)
    {
        Transform t = this;
        foreach (var part in path.Split('/'))
        {
            t = t?.children.FirstOrDefault(c => c.gameObject.name == part);
        }
        return t;
    }

    /// <summary>Rotates by Euler angles relative to itself.</summary>
    public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);

    /// <summary>Rotates by angle degrees around an axis of its own.</summary>
    public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);

    /// <summary>Enumerates a snapshot of the children, so destroying them while looping is safe.</summary>
    public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
}

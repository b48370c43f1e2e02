// A plain stand-in for the Unity engine: point colliders, nothing rendered.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using M = System.MathF;

namespace UnityEngine;

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero => default;
    public static Vector3 up => new Vector3(0f, 1f, 0f);
    public static Vector3 forward => new Vector3(0f, 0f, 1f);
    public float sqrMagnitude => Dot(this, this);
    /// <summary>
    /// A zero vector gives NaN here, where Unity returns zero.
    /// </summary>
    public Vector3 normalized => this * (1f / M.Sqrt(sqrMagnitude));
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1f;
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    public static Vector3 ProjectOnPlane(Vector3 v, Vector3 n) => v - n * (Dot(v, n) / Dot(n, n));
    internal static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public struct Quaternion
{
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

    // It turns about up alone: the plug-in only looks along level directions.
    public static Quaternion LookRotation(Vector3 forward, Vector3 up)
    {
        float half = M.Atan2(forward.x, forward.z) / 2f;
        return new Quaternion(0f, M.Sin(half), 0f, M.Cos(half));
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0f) * new Quaternion(-q.x, -q.y, -q.z, q.w);
        return new Vector3(r.x, r.y, r.z);
    }
}

public struct Color
{
    /// <summary>
    /// The channels are dropped, while Unity keeps them.
    /// </summary>
    public Color(float r, float g, float b, float a) { }
}

// It holds a transform, not a matrix.
public struct Matrix4x4
{
    internal Transform m_transform;
    public Vector3 MultiplyPoint(Vector3 p) => m_transform.position + m_transform.rotation * Vector3.Scale(m_transform.lossyScale, p);
}

/// <summary>
/// Unlike Unity, == is not overloaded, so a destroyed object never compares equal to null.
/// </summary>
public class Object
{
    private static int s_nextId;
    private readonly int m_id = ++s_nextId;

    public int GetInstanceID() => m_id;

    // It goes when the host moves Time.frameCount on.
    public static void Destroy(Object obj) => ((GameObject)obj).m_destroyedIn = Time.frameCount;
}

public class GameObject : Object
{
    internal static readonly List<GameObject> s_all = new List<GameObject>();
    internal readonly List<Component> m_components = new List<Component>();
    internal int m_destroyedIn = int.MaxValue;
    public int layer;
    public readonly Transform transform;

    public GameObject()
    {
        s_all.Add(this);
        transform = AddComponent<Transform>();
    }

    /// <summary>
    /// Only destruction counts here, while Unity also looks at SetActive and the parents.
    /// </summary>
    public bool activeInHierarchy => m_destroyedIn >= Time.frameCount;

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        m_components.Add(component);
        typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
        return component;
    }
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.m_components.OfType<T>().FirstOrDefault();

    /// <summary>
    /// Components of destroyed objects are included, unlike Unity, which skips inactive objects by
    /// default.
    /// </summary>
    public T[] GetComponentsInChildren<T>() => gameObject.m_components.OfType<T>().Concat(GameObject.s_all
        .Where(go => go.transform.parent == transform).SelectMany(go => go.transform.GetComponentsInChildren<T>())).ToArray();
}

public class MonoBehaviour : Component
{
}

// A child keeps its own world pose; it does not follow its parent.
public class Transform : Component
{
    public Transform parent;
    /// <summary>
    /// lossyScale is writable here, while in Unity it is read-only and taken from the hierarchy.
    /// </summary>
    public Vector3 position, lossyScale = new Vector3(1f, 1f, 1f);
    public Quaternion rotation = new Quaternion(0f, 0f, 0f, 1f), localRotation = new Quaternion(0f, 0f, 0f, 1f);
    public Vector3 forward => rotation * Vector3.forward;
    public Vector3 up => rotation * Vector3.up;
    public Matrix4x4 localToWorldMatrix => new Matrix4x4 { m_transform = this };
    public Vector3 TransformPoint(Vector3 point) => localToWorldMatrix.MultiplyPoint(point);
}

public class Rigidbody : Component
{
    public bool isKinematic;
}

// A collider is the point at its transform's position.
public class Collider : Component
{
    public bool isTrigger;
    public Rigidbody attachedRigidbody => RigidbodyOf(transform);

    private static Rigidbody RigidbodyOf(Transform t) => t == null ? null : t.GetComponent<Rigidbody>() ?? RigidbodyOf(t.parent);
}

public enum QueryTriggerInteraction { Ignore }

public static class Physics
{
    public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation,
        int layerMask, QueryTriggerInteraction query)
    {
        int count = 0;
        Quaternion inverse = new Quaternion(-orientation.x, -orientation.y, -orientation.z, orientation.w);
        foreach (Collider col in GameObject.s_all.SelectMany(go => go.m_components.OfType<Collider>()))
        {
            Vector3 p = inverse * (col.transform.position - center);
            if (count < results.Length && col.gameObject.activeInHierarchy && (layerMask & (1 << col.gameObject.layer)) != 0 &&
                !(col.isTrigger && query == QueryTriggerInteraction.Ignore) &&
                M.Abs(p.x) <= halfExtents.x && M.Abs(p.y) <= halfExtents.y && M.Abs(p.z) <= halfExtents.z)
            {
                results[count++] = col;
            }
        }
        return count;
    }
}

public static class LayerMask
{
    /// <summary>
    /// Only two names are known, and other names give -1, as in Unity.
    /// </summary>
    public static int NameToLayer(string layerName) => System.Array.IndexOf(new[] { "Default", "NoCol" }, layerName);
}

public static class Time
{
    /// <summary>
    /// These are plain fields that the host moves, while Unity's are read-only and moved by the
    /// engine.
    /// </summary>
    public static float time;
    public static int frameCount;
}

// Nothing is drawn: the last wire cube is kept, to be read back.
public static class Gizmos
{
    public static Color color;
    public static Matrix4x4 matrix;
    public static Vector3 LastCubeCenter, LastCubeSize;

    public static void DrawWireCube(Vector3 center, Vector3 size)
    {
        LastCubeCenter = matrix.MultiplyPoint(center);
        LastCubeSize = size;
    }
}

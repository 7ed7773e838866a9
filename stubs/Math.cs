// Stand-in for Unity's math types (not Unity itself): only the members that the scripts use.
using Num = System.Numerics;

namespace UnityEngine;

public struct Vector3
{
    public float x;
    public float y;
    public float z;

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 right => new Vector3(1, 0, 0);
    internal static Vector3 forward => new Vector3(0, 0, 1);

    internal float magnitude => (float)System.Math.Sqrt(x * x + y * y + z * z);
    /// <summary>
    /// Unity returns zero for a magnitude below a tiny epsilon; this divides by any magnitude above
    /// zero.
    /// </summary>
    public Vector3 normalized => magnitude > 0 ? this / magnitude : this;

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
    /// <summary>
    /// Exact per-component equality, unlike Unity, whose == also treats vectors that differ by a
    /// tiny amount as equal.
    /// </summary>
    public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    public override bool Equals(object other) => other is Vector3 v && this == v;
    public override int GetHashCode() => (x, y, z).GetHashCode();
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";

    internal static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

    // Returns target itself once it is within maxDistanceDelta.
    public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
    {
        Vector3 toTarget = target - current;
        float distance = toTarget.magnitude;
        if (distance <= maxDistanceDelta || distance == 0f)
        {
            return target;
        }
        return current + toTarget / distance * maxDistanceDelta;
    }

    internal Num.Vector3 Numeric => new Num.Vector3(x, y, z);
    internal static Vector3 From(Num.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
}

public struct Quaternion
{
    public float x;
    public float y;
    public float z;
    public float w;

    Quaternion(Num.Quaternion q)
    {
        x = q.X;
        y = q.Y;
        z = q.Z;
        w = q.W;
    }

    Num.Quaternion Numeric => new Num.Quaternion(x, y, z, w);

    public static Quaternion identity => new Quaternion(Num.Quaternion.Identity);

    public static Quaternion AngleAxis(float angle, Vector3 axis)
    {
        return new Quaternion(Num.Quaternion.CreateFromAxisAngle(Num.Vector3.Normalize(axis.Numeric), angle * (float)System.Math.PI / 180f));
    }

    public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
    {
        return new Quaternion(Num.Quaternion.Slerp(a.Numeric, b.Numeric, Mathf.Clamp(t, 0f, 1f)));
    }

    // The shortest rotation that turns from onto to.
    internal static Quaternion FromToRotation(Vector3 from, Vector3 to)
    {
        Num.Vector3 a = Num.Vector3.Normalize(from.Numeric);
        Num.Vector3 b = Num.Vector3.Normalize(to.Numeric);
        Num.Vector3 axis = Num.Vector3.Cross(a, b);
        if (axis.Length() < 1e-6f)
        {
            axis = Num.Vector3.UnitY;
        }
        float angle = (float)System.Math.Acos(System.Math.Clamp(Num.Vector3.Dot(a, b), -1f, 1f));
        return new Quaternion(Num.Quaternion.CreateFromAxisAngle(Num.Vector3.Normalize(axis), angle));
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.Numeric * b.Numeric);
    public static Vector3 operator *(Quaternion q, Vector3 v) => Vector3.From(Num.Vector3.Transform(v.Numeric, q.Numeric));
}

public static class Mathf
{
    public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
}

public static class Random
{
    static readonly System.Random random = new();

    /// <summary>
    /// The result never reaches max here, unlike Unity's float Range, which includes max.
    /// </summary>
    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);

    // max is exclusive.
    public static int Range(int min, int max) => random.Next(min, max);
}

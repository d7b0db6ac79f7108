// Stand-in for Unity's engine, which no registry serves: vectors, rotations and colours.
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

    public static Vector3 forward => new Vector3(0, 0, 1);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(float d, Vector3 a) => new Vector3(d * a.x, d * a.y, d * a.z);

    /// <summary>
    /// Internal in this stub, while Unity's Vector3.Dot is public, so code outside the stub cannot
    /// call it.
    /// </summary>
    internal static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
}

public struct Quaternion
{
    public float x;
    public float y;
    public float z;
    public float w;

    /// <summary>Angles in radians, turned about z, then x, then y.</summary>
    public static Quaternion EulerAngles(float x, float y, float z)
    {
        float cx = System.MathF.Cos(x / 2), sx = System.MathF.Sin(x / 2);
        float cy = System.MathF.Cos(y / 2), sy = System.MathF.Sin(y / 2);
        float cz = System.MathF.Cos(z / 2), sz = System.MathF.Sin(z / 2);
        return new Quaternion
        {
            x = cy * sx * cz + sy * cx * sz,
            y = sy * cx * cz - cy * sx * sz,
            z = cy * cx * sz - sy * sx * cz,
            w = cy * cx * cz + sy * sx * sz,
        };
    }
}

public struct Color
{
    public float r;
    public float g;
    public float b;
    public float a;

    public Color(float r, float g, float b, float a)
    {
        this.r = r;
        this.g = g;
        this.b = b;
        this.a = a;
    }
}

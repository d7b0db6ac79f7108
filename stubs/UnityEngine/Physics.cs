// Stand-in for Unity's engine, which no registry serves: physics over the enabled sphere colliders
// in the scene.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public static class Physics
{
    private static IEnumerable<Collider> Colliders() =>
        Engine.Scene().SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled);

    /// <summary>The nearest collider that the ray enters.</summary>
    public static bool Raycast(Ray ray, out RaycastHit hit)
    {
        hit = default;
        float nearest = float.PositiveInfinity;
        foreach (Collider collider in Colliders())
        {
            Vector3 toCentre = collider.transform.position - ray.origin;
            float along = Vector3.Dot(toCentre, ray.direction);
            float inside = collider.radius * collider.radius - (Vector3.Dot(toCentre, toCentre) - along * along);
            if (inside < 0) continue;
            float distance = along - System.MathF.Sqrt(inside);
            if (distance >= 0 && distance < nearest)
            {
                nearest = distance;
                hit.collider = collider;
            }
        }
        return hit.collider != null;
    }

    /// <summary>Whether any collider overlaps the sphere.</summary>
    public static bool CheckSphere(Vector3 position, float radius) => Colliders().Any(collider =>
    {
        Vector3 apart = collider.transform.position - position;
        return Vector3.Dot(apart, apart) < (radius + collider.radius) * (radius + collider.radius);
    });
}

/// <summary>The direction is of length one.</summary>
public struct Ray
{
    public Vector3 origin;
    public Vector3 direction;

    public Ray(Vector3 origin, Vector3 direction)
    {
        this.origin = origin;
        this.direction = direction;
    }
}

public struct RaycastHit
{
    public Collider collider;
}

// Stand-in for Unity's physics (not Unity itself): bodies move by their velocity in Host.Frame,
// and queries are computed from positions and sphere radii. Contacts are not simulated: a host
// sends OnCollisionEnter and OnTriggerEnter/Exit with GameObject.SendMessage.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Rigidbody : Component
{
    public Vector3 velocity;
    public bool useGravity = true;
    public float mass = 1f;

    // An impulse: adds force / mass to velocity at once.
    public void AddForce(Vector3 force, ForceMode mode) => velocity += force / mass;
}

public enum ForceMode
{
    Impulse
}

public class Collider : Behaviour
{
}

public class SphereCollider : Collider
{
    public float radius = 0.5f;
    public PhysicMaterial material;
}

public class BoxCollider : Collider
{
}

public class PhysicMaterial
{
    public float bounciness;
    public PhysicMaterialCombine frictionCombine;
    public PhysicMaterialCombine bounceCombine;
}

public enum PhysicMaterialCombine
{
    Minimum,
    Maximum
}

public class Collision
{
    public Collider collider;

    public GameObject gameObject => collider.gameObject;
}

public struct LayerMask
{
    public int value;

    public static implicit operator LayerMask(int mask) => new LayerMask { value = mask };
    public static implicit operator int(LayerMask mask) => mask.value;
}

public struct Ray
{
    public Vector3 origin;
    public Vector3 direction;

    public Ray(Vector3 origin, Vector3 direction)
    {
        this.origin = origin;
        this.direction = direction.normalized;
    }

    public Vector3 GetPoint(float distance) => origin + direction * distance;
}

public struct RaycastHit
{
    public Vector3 point;
    public Collider collider;

    public Transform transform => collider.transform;
}

public static class Physics
{
    // The nearest enabled sphere collider that the ray enters, not one it starts inside.
    public static bool Raycast(Ray ray, out RaycastHit hitInfo)
    {
        hitInfo = default;
        float nearest = float.MaxValue;
        foreach (SphereCollider sphere in Colliders().OfType<SphereCollider>())
        {
            Vector3 toCentre = sphere.transform.position - ray.origin;
            float along = Vector3.Dot(toCentre, ray.direction);
            float offAxis = Vector3.Dot(toCentre, toCentre) - along * along;
            if (toCentre.magnitude < sphere.radius || offAxis > sphere.radius * sphere.radius)
            {
                continue;
            }
            float distance = along - (float)System.Math.Sqrt(sphere.radius * sphere.radius - offAxis);
            if (distance >= 0 && distance < nearest)
            {
                nearest = distance;
                hitInfo = new RaycastHit { point = ray.GetPoint(distance), collider = sphere };
            }
        }
        return hitInfo.collider != null;
    }

    // The enabled colliders within radius of position whose layer is in layerMask.
    public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
    {
        return Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0
            && Vector3.Distance(c.transform.position, position) <= radius + (c is SphereCollider s ? s.radius : 0)).ToArray();
    }

    static IEnumerable<Collider> Colliders()
    {
        return Host.objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<Collider>().Where(c => c.enabled);
    }
}

public class Camera : Behaviour
{
    // The ray from the camera along its forward; the scripts only ask for the screen centre.
    public Ray ViewportPointToRay(Vector3 position) => new Ray(transform.position, transform.forward);
}

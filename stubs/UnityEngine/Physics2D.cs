// Stand-in for Unity's 2D physics (UnityEngine): Physics2D, LayerMask, Rigidbody2D, the 2D colliders and joints, and the
// collision/raycast data. There is no physics world: components keep their state and simulate nothing, raycasts find
// nothing. Collisions and triggers are delivered by the host or a test, which builds a Collision2D (settable members)
// and calls gameObject.SendMessage("OnCollisionEnter2D", collision). Written from what src/ calls.
using System;

namespace UnityEngine
{
    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);

        // Nothing collides here: the host delivers collisions.
        public static void IgnoreLayerCollision(int layer1, int layer2) { }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return new RaycastHit2D(); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return new RaycastHit2D(); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) { return new RaycastHit2D(); }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) { return new RaycastHit2D[0]; }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance) { return new RaycastHit2D[0]; }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask) { return new RaycastHit2D[0]; }

        /// <summary>Unity's Collider2D.attachedRigidbody: the first Rigidbody2D on the collider's object or its parents.</summary>
        internal static Rigidbody2D AttachedBody(Collider2D collider)
        {
            return collider == null ? null : collider.GetComponentInParent<Rigidbody2D>();
        }
    }

    public struct LayerMask
    {
        // The project's layers (ProjectSettings/TagManager is not part of src/). Unity's built-in layers keep their
        // numbers; the project's user layers (8..31) are numbered after what src/ shows: Ragdoll.cs ignores collisions
        // between the ragdoll layers 9, 11, 12 and Spring.cs between walls and weapon (8, 10); the rest follow in the
        // order of the full layer list in src/'s GetMask calls.
        static readonly string[] s_layers =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "walls", "ragdoll", "weapon", "ragdoll_arms", "ragdoll_legs", "flying_axe", "bullet", "weaponIgnoreWalls",
            "background", "fatality", "placement_grid", "ignore_collision", "decals", "ignoreRagdoll", "bullet_ignore_ragdoll", "dragonBreathCollider",
            "only_ragdoll", "hm_axe_used", "FX", "fatalityIgnoreFatality", "bulletCollisionWithWeapon", "hide_weapon", "spickesMask", "",
        };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            return Array.IndexOf(s_layers, layerName);
        }

        public static string LayerToName(int layer) { return layer >= 0 && layer < s_layers.Length ? s_layers[layer] : ""; }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
    }

    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }

    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1f;
        public bool useAutoMass;
        public float drag;
        public float angularDrag = 0.05f;
        public float gravityScale = 1f;
        public bool simulated = true;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public RigidbodyConstraints2D constraints = RigidbodyConstraints2D.None;

        public bool isKinematic
        {
            get { return bodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        // The body's pose is its transform's (nothing moves it apart from the transform).
        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }
        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set { transform.rotation = Quaternion.Euler(0f, 0f, value); }
        }

        public void MovePosition(Vector2 position) { this.position = position; }
        public void MoveRotation(float angle) { rotation = angle; }

        // A continuous force would only act through a physics step, which does not run here; an impulse changes the
        // velocity of a simulated dynamic body at once.
        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Impulse && simulated && bodyType == RigidbodyType2D.Dynamic && mass > 0f) velocity += force / mass;
        }
        public void AddForceAtPosition(Vector2 force, Vector2 position) { }
        public void AddTorque(float torque) { }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        /// <summary>World-space box around the shape, from the transform; empty while the collider is off, as in Unity.</summary>
        public Bounds bounds { get { return isActiveAndEnabled ? ShapeBounds() : new Bounds(); } }

        internal virtual Bounds ShapeBounds() { return new Bounds(transform.TransformPoint(offset), Vector3.zero); }

        internal Bounds AroundPoints(Vector2[] points)
        {
            if (points.Length == 0) return new Bounds(transform.TransformPoint(offset), Vector3.zero);
            Vector3 min = new Vector3(float.MaxValue, float.MaxValue), max = new Vector3(float.MinValue, float.MinValue);
            foreach (Vector2 p in points)
            {
                Vector3 w = transform.TransformPoint(p + offset);
                min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y));
                max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y));
            }
            return new Bounds(new Vector3((min.x + max.x) * 0.5f, (min.y + max.y) * 0.5f, transform.position.z), max - min);
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Bounds ShapeBounds()
        {
            Vector2 h = size * 0.5f;
            return AroundPoints(new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) });
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        // The circle stays round, scaled by its largest scale axis, as in Unity.
        internal override Bounds ShapeBounds()
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            Vector3 c = transform.TransformPoint(offset);
            return new Bounds(new Vector3(c.x, c.y, transform.position.z), new Vector3(2f * r, 2f * r));
        }
    }

    public sealed class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];

        internal override Bounds ShapeBounds() { return AroundPoints(points); }
    }

    /// <summary>Collision data passed to OnCollisionEnter2D/Stay2D/Exit2D; built by the host or a test.</summary>
    public class Collision2D
    {
        public Collider2D collider;
        public Vector2 relativeVelocity;
        public ContactPoint2D[] contacts = new ContactPoint2D[0];

        // As in Unity: the object of the other collider's rigidbody if it has one, else of the collider.
        public GameObject gameObject
        {
            get { Rigidbody2D body = Physics2D.AttachedBody(collider); return body != null ? body.gameObject : collider?.gameObject; }
        }
        public Transform transform { get { return gameObject?.transform; } }

        public ContactPoint2D GetContact(int index) { return contacts[index]; }
        public int GetContacts(ContactPoint2D[] contacts)
        {
            int n = Math.Min(contacts.Length, this.contacts.Length);
            Array.Copy(this.contacts, contacts, n);
            return n;
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
        public Vector2 normal;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public Vector2 normal;
        public float distance;

        public Rigidbody2D rigidbody { get { return Physics2D.AttachedBody(collider); } }
        public Transform transform { get { return rigidbody != null ? rigidbody.transform : collider?.transform; } }
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
        public bool enableCollision;
        public float breakForce = float.PositiveInfinity;
    }

    public class AnchoredJoint2D : Joint2D
    {
        public Vector2 anchor;
        public Vector2 connectedAnchor;
        public bool autoConfigureConnectedAnchor = true;
    }

    public struct JointAngleLimits2D
    {
        public float min;
        public float max;
    }

    public struct JointMotor2D
    {
        public float motorSpeed;
        public float maxMotorTorque;
    }

    public sealed class HingeJoint2D : AnchoredJoint2D
    {
        public bool useLimits;
        public JointAngleLimits2D limits;
        public bool useMotor;
        public JointMotor2D motor = new JointMotor2D { maxMotorTorque = 10000f };

        // Nothing turns the bodies against each other here, so the joint stays at its reference angle.
        public float jointAngle { get { return 0f; } }
    }

    public sealed class FixedJoint2D : AnchoredJoint2D { }

    public sealed class SliderJoint2D : AnchoredJoint2D
    {
        public bool autoConfigureAngle = true;
        public float angle;
    }

    public sealed class DistanceJoint2D : AnchoredJoint2D { }

    public sealed class TargetJoint2D : Joint2D
    {
        public Vector2 target;
    }
}

// Test helper: builds what a scene or prefab would hold (named objects, children, components) and fills the
// serialized fields that the Inspector would, since scenes and prefabs are not part of the repository.
using System;
using System.Reflection;
using UnityEngine;

public static class Scene
{
    /// <summary>A root object of the scene with the given components.</summary>
    public static GameObject Obj(string name, params Type[] components)
    {
        // On an active object AddComponent runs the component's Awake at once, so a component
        // whose Awake looks for another must be listed after it.
        var go = new GameObject(name);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    /// <summary>The child at path ("a/b/c") under parent, made where missing; the components go on the last one.</summary>
    public static GameObject Child(GameObject parent, string path, params Type[] components)
    {
        Transform t = parent.transform;
        foreach (string part in path.Split('/'))
        {
            // Find with a plain name looks only at direct children. An existing child is reused,
            // so paths with a shared prefix ("body/body0", "body/body1") share one "body", and a
            // second call on the same path adds components to the same object.
            Transform next = t.Find(part);
            if (next == null)
            {
                next = new GameObject(part).transform;
                // With worldPositionStays false the new child keeps its zero local position, so it
                // sits at its parent's origin.
                next.SetParent(t, false);
            }
            t = next;
        }
        // Components go only on the last object of the path; the objects made on the way stay
        // empty.
        foreach (Type c in components) t.gameObject.AddComponent(c);
        return t.gameObject;
    }

    /// <summary>The dummy's twelve parts, as its prefab names them.</summary>
    public static readonly string[] RagdollParts = { "head", "body/body0", "body/body1", "body/body2", "legL/legL0", "legL/legL1",
        "legR/legR0", "legR/legR1", "armL/armL0", "armL/armL1", "armR/armR0", "armR/armR1" };

    /// <summary>What the dummy's prefab holds: a Ragdoll with its sounds and its parts, each with the children RagdollPart finds.</summary>
    public static GameObject Ragdoll(GameObject ragdoll)
    {
        ragdoll.AddComponent<Ragdoll>();
        Child(ragdoll, "sound", typeof(AudioSource));
        Child(ragdoll, "soundIdle", typeof(AudioSource));
        foreach (string path in RagdollParts) Part(Child(ragdoll, path));
        return ragdoll;
    }

    /// <summary>A RagdollPart as a prefab holds it (the dummy's parts, the Armory's boxes): its components and the children it finds.</summary>
    public static GameObject Part(GameObject part)
    {
        foreach (Type t in new[] { typeof(RagdollPart), typeof(Rigidbody2D), typeof(Animator), typeof(PolygonCollider2D) }) part.AddComponent(t);
        part.tag = "Player";
        foreach (string c in new[] { "ice_sparks", "poison_part", "voodoo_big", "voodoo_small", "lighting", "blood", "air" })
            Child(part, c, typeof(ParticleSystem));
        // This reuses the "blood" child made above, so it holds both the ParticleSystem and the
        // ParticleBloodSwitcher.
        Child(part, "blood", typeof(ParticleBloodSwitcher));
        foreach (string c in new[] { "bullets", "blades", "needle" }) Child(part, c, typeof(Animator));
        foreach (string c in new[] { "fire_img", "ice", "poison", "web", "helmet/staticHelmet" }) Child(part, c, typeof(SpriteRenderer));
        part.GetComponent<RagdollPart>().Set("m_outlineObj", Child(part, "outline"));
        return part;
    }

    /// <summary>Sets a field, private or inherited, as the Inspector would; returns the target.</summary>
    public static T Set<T>(this T target, string field, object value)
    {
        // GetType gives the runtime type, so a field declared on a subclass is found even when T
        // is a base type. Returning the target lets calls chain.
        Field(target.GetType(), field).SetValue(target, value);
        return target;
    }

    /// <summary>Reads a field, private or inherited.</summary>
    public static object Get(this object target, string field)
    {
        return Field(target.GetType(), field).GetValue(target);
    }

    /// <summary>Sets a static field, private or public.</summary>
    public static void SetStatic(Type type, string field, object value)
    {
        Field(type, field).SetValue(null, value);
    }

    /// <summary>
    /// Walks up the base types because, with DeclaredOnly, each lookup sees only that type's own
    /// fields. Instance and Static together let one lookup serve Set, Get and SetStatic.
    /// </summary>
    static FieldInfo Field(Type type, string name)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null) return f;
        }
        // A renamed field fails the test here instead of leaving the object half filled.
        throw new MissingFieldException(type.Name, name);
    }
}

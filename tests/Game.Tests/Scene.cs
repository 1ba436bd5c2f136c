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
            Transform next = t.Find(part);
            if (next == null)
            {
                next = new GameObject(part).transform;
                next.SetParent(t, false);
            }
            t = next;
        }
        foreach (Type c in components) t.gameObject.AddComponent(c);
        return t.gameObject;
    }

    /// <summary>Sets a field, private or inherited, as the Inspector would; returns the target.</summary>
    public static T Set<T>(this T target, string field, object value)
    {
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

    static FieldInfo Field(Type type, string name)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null) return f;
        }
        throw new MissingFieldException(type.Name, name);
    }
}

// Test helper: a fresh player for each test — the engine stand-in emptied, the game's static state as at a new
// start, the save folder a temporary one.
using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The tests share statics, PlayerPrefs and one engine, which is why test parallelization is
/// switched off for the assembly.
/// </summary>
public abstract class PlayerTest : IDisposable
{
    /// <summary>
    /// A separate folder for each test, unique by GUID; Dispose deletes it.
    /// </summary>
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected PlayerTest()
    {
        // This is set before anything loads a save, so saves and room files go into this test's
        // folder.
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
        Engine.Reset();
        NewProcess();
    }

    /// <summary>Puts every static field of the game's classes back to its value at a new start.</summary>
    static void NewProcess()
    {
        const BindingFlags statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        foreach (Type t in typeof(GameSave).Assembly.GetTypes())
        {
            // Open generic types can't have their fields set, and an enum's statics are its
            // constants.
            if (t.ContainsGenericParameters || t.IsEnum) continue;
            foreach (FieldInfo f in t.GetFields(statics))
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            if (t.TypeInitializer == null) continue;
            // This calls the static constructor again so field initializers are restored.
            // skipVisibility is true because the constructor is private.
            var rerun = new DynamicMethod("cctor", null, Type.EmptyTypes, t.Module, true);
            ILGenerator il = rerun.GetILGenerator();
            il.Emit(OpCodes.Call, t.TypeInitializer);
            il.Emit(OpCodes.Ret);
            rerun.Invoke(null, null);
        }
    }

    public void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }
}

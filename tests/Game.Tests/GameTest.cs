// The shared setup: a fresh start of the game in the host, its commands, and reading the game's objects.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests run one at a time, as the assembly attribute above sets. They share the static Engine and
/// GameHost and one prefs file, so parallel runs would interfere.
/// </summary>
public abstract class GameTest
{
    protected GameTest(string scene = "MenuScene")
    {
        // The file is deleted before the reload, so each test starts with no prefs saved by an
        // earlier one.
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "game-tests-playerprefs.txt");
        File.Delete(PlayerPrefs.FilePath);
        PlayerPrefs.Reload();
        Engine.Writer = null;
        GameHost.Start();
        // The host starts in MenuScene, so only other scenes need a load.
        if (scene != "MenuScene") Do("load " + scene);
    }

    /// <summary>Goes from the main menu into the game, as a player does.</summary>
    protected static void PlayFromMenu() => Do("press Play", "run 1.1");

    /// <summary>Runs host commands, one a line.</summary>
    protected static void Do(params string[] commands)
    {
        foreach (var c in commands) GameHost.Execute(c);
    }

    protected static GameObject Go(string path) => Engine.FindAny(path);
    protected static bool Active(string path) => Go(path).activeSelf;
    protected static Vector3 At(string path) => Go(path).transform.position;
    /// <summary>
    /// Invariant formatting keeps a decimal point. A culture that writes a decimal comma would
    /// break the comma-separated vector.
    /// </summary>
    protected static void Place(string path, Vector3 at) => Do(System.FormattableString.Invariant($"set {path} Transform.position {at.x},{at.y},{at.z}"));
    protected static void Place(string path, float x, float z) => Place(path, new Vector3(x, 0, z));

    /// <summary>Equips a skill (a move into the Q slot, others into slot 1 or the given key), aims and casts.</summary>
    protected static void Cast(int skill, float x, float z, string key = null)
    {
        key ??= skill is 4 or 5 or 6 or 13 ? "Q" : "Alpha1";
        Equip(skill, key);
        Do(System.FormattableString.Invariant($"mouse {x} {z}"), "key " + key);
    }

    /// <summary>Unlocks a skill in the tree and puts it into the slot of the key, as a player does before a fight.</summary>
    protected static void Equip(int skill, string key) =>
        Do("set SkillTreeCanvas Skilltree.skillPoints 20", "key Tab", "press Skill" + skill, "key " + key, "key Tab");

    /// <summary>An explosion at the point, with the skill damage raised so that it kills.</summary>
    protected static void Blast(Vector3 at, string key = null)
    {
        Do("set Player PlayerStats._skillDmgMultiplier 30");
        Cast(7, at.x, at.z, key);
        Do("run 0.1");
    }
    protected static T Get<T>(string path) => Go(path).GetComponent<T>();
    protected static T Field<T>(object target, string field) => Kit.Get<T>(target, field);
    protected static int Count(string line) => Engine.Output.Count(l => l == line);
    protected static bool Printed(string line) => Engine.Output.Contains(line);
    protected static PlayerStats Stats => GameManager.instance.playerStats;
    protected static PlayerController Player => GameManager.instance.playerController;

    /// <summary>Fails when a script threw during the run.</summary>
    protected static void NoScriptErrors() => Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors.Take(3)));
}

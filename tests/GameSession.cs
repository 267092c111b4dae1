// The tests' harness: the game run in-process as the start runs it (GameRunner: same scene, same commands),
// against a fresh game server stand-in on a loopback port, with the game's static state and PlayerPrefs fresh.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Reflection;
using UnityEngine;

public sealed class GameSession : IDisposable
{
    private readonly StringWriter output = new StringWriter();
    private readonly string prefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");

    /// <summary>The server stand-in the game talks to; its Log and Received(name) tell what the game sent.</summary>
    public GameServer.Server Server { get; private set; }

    public GameRunner Runner { get; private set; }

    /// <summary>Starts a fresh device: seed changes the server's farm before the game logs in.</summary>
    public GameSession(Action<System.Text.Json.Nodes.JsonObject> seed = null, Action beforeStart = null)
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", prefsPath);
        Server = new GameServer.Server();
        if (seed != null)
            seed(Server.Farm);
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", Server.Start(0));
        if (beforeStart != null)
            beforeStart();
        Restart();
    }

    /// <summary>
    /// A started farm that opens no window at its start (no news, the bonus claimed today, no story reward unless
    /// asked for), with the seed's changes; the camera has settled, so taps and placing count.
    /// </summary>
    public static GameSession Farm(Action<System.Text.Json.Nodes.JsonObject> seed = null, bool storyReward = false)
    {
        GameSession game = new GameSession(farm =>
        {
            farm["news"] = new System.Text.Json.Nodes.JsonArray();
            farm["player"]["bonusDay"] = GameServer.Server.Now / 86400;
            if (!storyReward)
                farm["storytasks"][0]["item_1_need"] = 50;
            if (seed != null)
                seed(farm);
        });
        game.Run("wait 3");
        return game;
    }

    /// <summary>Ends the game and starts it again on the same device (PlayerPrefs kept), like a second start (in that scene).</summary>
    public void Restart(string scene = "Game")
    {
        Engine.Reset();
        ResetGameStatics();
        Runner = new GameRunner(output);
        Runner.Start(scene);
    }

    /// <summary>Runs one typed command and returns what it printed.</summary>
    public string Run(string command)
    {
        int start = output.GetStringBuilder().Length;
        Runner.Execute(command);
        return output.ToString().Substring(start);
    }

    /// <summary>Everything printed so far.</summary>
    public string Output
    {
        get { return output.ToString(); }
    }

    public void Dispose()
    {
        Runner.Stop();
        Server.Stop();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", null);
        File.Delete(prefsPath);
    }

    private static Dictionary<FieldInfo, object> initialStatics;

    /// <summary>
    /// A new process's statics: every static field of the game's classes back to the value its class initializer
    /// gave it (taken once, before any game ran); a collection gets a fresh copy, so nothing is shared between tests.
    /// </summary>
    private static void ResetGameStatics()
    {
        if (initialStatics == null)
        {
            initialStatics = new Dictionary<FieldInfo, object>();
            foreach (Type type in typeof(GameManager).Assembly.GetTypes())
            {
                if (type.ContainsGenericParameters)
                    continue;
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!field.IsLiteral && !field.IsInitOnly)
                        initialStatics[field] = field.GetValue(null);
            }
        }
        foreach (KeyValuePair<FieldInfo, object> initial in initialStatics)
        {
            object value = initial.Value;
            if (value is ICollection && value.GetType().GetConstructor(new[] { typeof(ICollection) }) != null)
                value = Activator.CreateInstance(value.GetType(), value);
            else if (value is ICollection && ((ICollection)value).Count == 0 && value.GetType().GetConstructor(Type.EmptyTypes) != null)
                value = Activator.CreateInstance(value.GetType());
            initial.Key.SetValue(null, value);
        }
    }
}

using System;
using System.IO;
using System.Linq;
using Player;
using StandIn;
using UnityEngine;

/// <summary>Starts a program through the Player's start, against the stand-in server, and acts as a person.</summary>
public static class Play
{
    static StandInServer server;

    public static StandInServer Server
    {
        get
        {
            if (server == null) { server = new StandInServer(); server.Start(); }
            return server;
        }
    }

    public static void Start(string program, bool withServer = true, string dataPath = null)
    {
        Engine.ServerUrl = withServer ? Server.BaseUrl : null;
        Engine.PersistentDataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "selnoLio-tests", Guid.NewGuid().ToString("N"));
        Engine.Speed = 0;
        // A new start is a new process: the player's data kept in statics starts empty.
        selnoLio.GameDataPool.s_ud = new selnoLio.UserData();
        Builds.Load(program);
        Engine.Log = _ => { };
        Engine.LoadScene(0);
    }

    /// <summary>Runs each command as the Player would and returns what they printed.</summary>
    public static string Do(params string[] commands)
    {
        return string.Concat(commands.Select(Commands.Run));
    }

    /// <summary>Runs frames until the screen shows the text, for at most the given simulated seconds.</summary>
    public static string WaitFor(string text, float seconds = 10)
    {
        for (float t = 0; t < seconds; t += 0.25f)
        {
            string screen = Commands.Screen();
            if (screen.Contains(text)) return screen;
            Engine.Run(0.25f);
        }
        return Commands.Screen();
    }
}

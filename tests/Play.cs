using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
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
        if (program == "GameDoor") FreshStatics();
        Builds.Load(program);
        Engine.Log = _ => { };
        Engine.LoadScene(0);
    }

    /// <summary>A start is a fresh process: the GameDoor program's static objects (singletons, the
    /// message handlers, the user data) are made anew, twice so that each holds the other new ones.</summary>
    static void FreshStatics()
    {
        var fields = typeof(GameDoor).Assembly.GetTypes()
            .Where(t => (t.Namespace == "selnoLio" || t == typeof(GameDoor) || t == typeof(QuestionManager)) && !t.ContainsGenericParameters && !t.IsDefined(typeof(CompilerGeneratedAttribute)))
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => !f.IsLiteral && !f.IsInitOnly && f.FieldType.IsClass && f.FieldType != typeof(string) && !f.FieldType.IsArray
                && !typeof(Delegate).IsAssignableFrom(f.FieldType) && !typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)).ToList();
        for (int pass = 0; pass < 2; pass++)
            foreach (FieldInfo f in fields) f.SetValue(null, Activator.CreateInstance(f.FieldType, true));
    }

    /// <summary>Makes a signed-up GameDoor account (password "pw", real name "选手"+guid) if new, and lets the test change it.</summary>
    public static GameDoorUser GameDoorAccount(string guid, Action<GameDoorUser> change = null)
    {
        if (Server.FindGameDoorUser(guid) == null)
        {
            Post("naccount.galvimex.example/signup", "guid", guid, "password", "pw", "orgid", "5", "orgname", "org");
            Post("hi.galvimex.example/torrario/info", "guid", guid, "realname", "选手" + guid, "mobile", "13800000000", "age", "10", "sex", "1");
        }
        GameDoorUser user = Server.FindGameDoorUser(guid);
        lock (Server) change?.Invoke(user);
        return user;
    }

    /// <summary>Starts GameDoor with the account saved as the last login, so the start logs in to the main screen.</summary>
    public static GameDoorUser StartGameDoorAs(string guid, Action<GameDoorUser> change = null)
    {
        GameDoorUser user = GameDoorAccount(guid, change);
        string dir = Path.Combine(Path.GetTempPath(), "selnoLio-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "LocalUserData"), "{\"loginWay\":1,\"guid\":\"" + guid + "\",\"password\":\"pw\",\"head\":\"h\",\"overdue\":\"1\",\"showguide\":false}");
        Start("GameDoor", dataPath: dir);
        WaitFor("dlguimain/bg2/Group_Head/Text_Name");
        return user;
    }

    /// <summary>A form POST to the stand-in server for the given host/path.</summary>
    public static string Post(string hostPath, params string[] fields)
    {
        int slash = hostPath.IndexOf('/');
        var req = new HttpRequestMessage(HttpMethod.Post, Server.BaseUrl + hostPath.Substring(slash));
        req.Headers.Host = hostPath.Substring(0, slash);
        req.Content = new FormUrlEncodedContent(Enumerable.Range(0, fields.Length / 2).Select(i => new KeyValuePair<string, string>(fields[2 * i], fields[2 * i + 1])));
        return new System.Net.Http.HttpClient().Send(req).Content.ReadAsStringAsync().Result;
    }

    /// <summary>The server's handlers by host and path, for a test to swap one.</summary>
    public static Dictionary<string, Route> Routes
    {
        get { return (Dictionary<string, Route>)typeof(StandInServer).GetField("routes", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Server); }
    }

    /// <summary>Runs the steps while the host/path is served by the change of its handler, then puts the handler back.</summary>
    public static void WhileRoute(string hostPath, Func<Route, Route> change, Action steps)
    {
        Route route = Routes[hostPath];
        Routes[hostPath] = change(route);
        try { steps(); } finally { Routes[hostPath] = route; }
    }

    /// <summary>Runs the commands while the server answers 500 on the host/path.</summary>
    public static void DoWhileFailing(string hostPath, params string[] commands)
    {
        WhileRoute(hostPath, _ => (c, f) => { c.Response.StatusCode = 500; return System.Threading.Tasks.Task.FromResult(""); }, () => Do(commands));
    }

    /// <summary>A name no other test uses.</summary>
    public static string Id(string prefix) { return prefix + Guid.NewGuid().ToString("N").Substring(0, 8); }

    public static string Screen() { return Commands.Screen(); }

    /// <summary>The object at the path is on the screen (active and not moved off it).</summary>
    public static bool Shown(string path) { GameObject go = Engine.Lookup(path); return go != null && Commands.Shown(go); }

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

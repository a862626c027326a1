using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The start: plays the part Unity's player plays for a build. It loads the chosen program's
    /// first scene, runs the frame loop and takes a person's commands from standard input.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Builds.Load(args.Length > 0 ? args[0] : "GameDoor");
            Engine.Log = Console.Error.WriteLine;
            var lines = new Queue<string>();
            bool ended = false;
            new Thread(() =>
            {
                string l;
                while ((l = Console.ReadLine()) != null) lock (lines) lines.Enqueue(l);
                ended = true;
            }) { IsBackground = true }.Start();
            Engine.LoadScene(0);
            while (!Engine.QuitRequested)
            {
                string command = null;
                lock (lines) if (lines.Count > 0) command = lines.Dequeue();
                if (command != null) Console.Write(Commands.Run(command));
                else if (ended) break;
                else Engine.Run(Engine.FrameTime);
            }
            return 0;
        }
    }
}

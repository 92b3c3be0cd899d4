using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// Starts the game the way Unity would (assets, scenes, then the Launch scene) and reads typed
    /// commands from standard input, or from the file named as the argument, until the input ends or
    /// the game quits.
    /// </summary>
    public static class Program
    {
        public static void Boot()
        {
            EngineLoop.Reset();
            EngineLoop.Build(Prefabs.RegisterAll);
            Scenes.RegisterAll();
            SceneManager.LoadScene("Launch");
            EngineLoop.Step();
        }

        public static int Main(string[] args)
        {
            Boot();
            using (var input = args.Length > 0 ? new StreamReader(args[0]) : Console.In)
            {
                string line;
                while (!Application.isQuitRequested && (line = input.ReadLine()) != null)
                    Commands.Execute(line);
            }
            return 0;
        }
    }
}

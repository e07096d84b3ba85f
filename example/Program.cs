using System;
using log4net;
using log4net.Config;
using log4net.Core;
using log4net.Repository.Hierarchy;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Does Unity's part: builds the scene's objects from the project's classes and runs the frame
    /// loop, reading typed commands from standard input, one a line, until it ends.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var repository = LogManager.GetRepository(typeof(Program).Assembly);
            BasicConfigurator.Configure(repository);
            // The game code's own chatter (a warning per empty place on every balance update) is
            // kept to errors; the states' own logs, the FSMs' state changes among them, still print.
            ((Logger)repository.GetLogger("ZalmeNo")).Level = Level.Error;
            var scene = args.Length > 0 ? args[0] : "hall";
            var hall = scene == "demo" ? DemoScene.Build()
                : scene == "panels" ? PanelsScene.Build()
                : scene == "joysticks" ? Hall.Joysticks(Games())
                : Hall.Build(Games());
            hall.RealTime = true;
            hall.Wait(0.5f);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Console.Write(hall.Command(line));
            }
        }

        private static GameObject[] Games()
        {
            return new[] { FroggerPrefab.Build(), BalloonPrefab.Build(), CappadociaPrefab.Build(), PlinkoPrefab.Build(), TowerPrefab.Build() };
        }
    }
}

using System;
using System.Globalization;
using UnityEngine;
using Zaltanix.IdleMarket;

namespace IdleMarket.Host
{
    /// <summary>
    /// The start: `dotnet run --project host -- [game seconds]` loads the market scene, runs the kernel's
    /// start-up tasks and advances the frame loop for the given game seconds, printing a status line now and then.
    /// The save is kept in the folder that UNITY_PERSISTENT_DATA_PATH names, so a second run continues the first.
    /// `dotnet run --project host -- samples` runs the example of the sample UI instead (SamplesExample).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length > 0 && args[0] == "samples")
            {
                SamplesExample.Run(Console.WriteLine);
                return 0;
            }
            float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 60f;
            GameScene.Load();
            bool started = false;
            GameScene.Start(() => started = true);
            GameScene.Run(seconds, everySecond: time =>
            {
                if (time % 10 == 0)
                {
                    Console.WriteLine(Status(time, started));
                }
            });
            Console.WriteLine(Status(seconds, started));
            EngineLoop.SendApplicationPause(true);
            return 0;
        }

        private static string Status(float time, bool started)
        {
            var gameplay = GameScene.Find<GameplaySystem>();
            var model = gameplay == null ? null : gameplay.MarketSystem?.GetModel();
            if (model == null)
            {
                return $"[{time,5:0}s] starting (tasks done: {started})";
            }
            return $"[{time,5:0}s] money {model.money:0} | served {model.customersServed} | people {model.people.Count} | walking in from parking {model.InParkingCounter}";
        }
    }
}

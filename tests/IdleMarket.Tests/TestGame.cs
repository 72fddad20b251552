using System;
using System.IO;
using IdleMarket.Host;
using Services.GameServer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IdleMarket.Tests
{
    /// <summary>Starts the joined program as the host does, with a save folder and a server folder of its own.</summary>
    public static class TestGame
    {
        public static string NewSaveFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "idlemarket-tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
            GameServer.DataFolder = Path.Combine(folder, "server");
            return folder;
        }

        /// <summary>Loads the scene, lets the kernel run the start-up tasks and advances `seconds` of game time.</summary>
        public static void Start(float seconds = 1f, bool freshSave = true)
        {
            if (freshSave)
            {
                NewSaveFolder();
            }
            GameScene.Load();
            GameScene.Start();
            GameScene.Run(seconds);
        }
    }
}

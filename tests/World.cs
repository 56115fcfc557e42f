using System;
using System.IO;
using Com.BriroRex.Titan.Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Com.BriroRex.Titan.Tests
{
    /// <summary>
    /// Starts the program in a fresh world with an empty data folder of its own.
    /// </summary>
    public static class World
    {
        public static string NewDataFolder()
        {
            string lFolder = Path.Combine(Path.GetTempPath(), "titan-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(lFolder);
            return lFolder;
        }

        public static string Start(string pDataFolder = null)
        {
            pDataFolder ??= NewDataFolder();
            Game.Start(pDataFolder);
            return pDataFolder;
        }
    }
}

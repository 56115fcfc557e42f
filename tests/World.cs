using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Com.BriroRex.Titan.Host;
using UnityEngine;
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
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            // A new world is a new program: the scripts' static state starts over too.
            typeof(UI.UIManager).GetField("_isGameAlreadyLaunched", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
            UI.UIManager.CurrentPopups.Clear();
            Game.Port = 7777;
            Game.Speed = 1f;
            Game.Start(pDataFolder);
            return pDataFolder;
        }

        /// <summary>A start with the tutorial passed: the intro leads to the main menu.</summary>
        public static void StartAtMainMenu()
        {
            string lFolder = NewDataFolder();
            File.WriteAllText(Path.Combine(lFolder, "save.json"), "{\"passedTuto\": true}");
            Start(lFolder);
            Game.Run(3f);
            Assert.Equal("MainMenu", Game.SceneName);
        }

        /// <summary>Runs a player's command and checks it was carried out.</summary>
        public static void Do(string pCommand)
        {
            string lAnswer = Commands.Execute(pCommand);
            Assert.False(lAnswer.StartsWith("no ") || lAnswer.Contains("not interactable"), lAnswer);
        }

        public static GameObject Find(string pName) => Commands.Find(pName);

        /// <summary>Every log line from now on, as the program prints it.</summary>
        public static List<string> Logs()
        {
            List<string> lLogs = new List<string>();
            Application.logMessageReceived += (pLine, pStack, pType) => lLogs.Add(pLine);
            return lLogs;
        }
    }
}

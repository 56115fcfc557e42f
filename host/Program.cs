using System;
using System.IO;
using UnityEngine;

namespace Com.BriroRex.Titan.Host
{
    /// <summary>
    /// dotnet run --project host -- [--data DIR] [--address A] [--port N] [--speed X]
    /// Starts the game at the "Intro" scene, then reads commands from standard input.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] pArgs)
        {
            string lData = Path.GetFullPath("data");
            for (int i = 0; i + 1 < pArgs.Length; i += 2)
            {
                switch (pArgs[i])
                {
                    case "--data": lData = Path.GetFullPath(pArgs[i + 1]); break;
                    case "--address": Game.Address = pArgs[i + 1]; break;
                    case "--port": Game.Port = int.Parse(pArgs[i + 1]); break;
                    case "--speed": Game.Speed = float.Parse(pArgs[i + 1], System.Globalization.CultureInfo.InvariantCulture); break;
                    default:
                        Console.Error.WriteLine("unknown option " + pArgs[i]);
                        return 2;
                }
            }

            Application.logMessageReceived += (pLine, pStack, pType) => Console.WriteLine(pLine);
            Game.Start(lData);

            string lLine;
            while (!Game.QuitRequested && (lLine = Console.ReadLine()) != null)
            {
                try
                {
                    string lAnswer = Commands.Execute(lLine);
                    if (lAnswer != null) Console.WriteLine(lAnswer);
                }
                catch (Exception e)
                {
                    // As Unity does, an exception is logged and the game goes on.
                    Debug.LogException(e);
                }
            }
            Game.Quit();
            return 0;
        }
    }
}

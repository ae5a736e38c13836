// Console entry: dotnet run --project example [-- --dlc] [--data DIR]; then one command a line on
// standard input (see Host). End of input quits the game.
using System;
using System.IO;
using UnityEngine;

internal static class Program
{
    private static int Main(string[] args)
    {
        bool dlc = false;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--dlc")
            {
                dlc = true;
            }
            else if (args[i] == "--data" && i + 1 < args.Length)
            {
                string dir = Path.GetFullPath(args[++i]);
                Directory.CreateDirectory(dir);
                Application.persistentDataPath = dir;
            }
            else
            {
                Console.Error.WriteLine("usage: dotnet run --project example [-- --dlc] [--data DIR]");
                return 2;
            }
        }
        Host.Start(dlc);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length > 0)
            {
                Console.Write(Host.Run(line));
            }
        }
        Host.Quit();
        return 0;
    }
}

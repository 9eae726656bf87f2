using System;
using System.Collections.Generic;
using System.IO;

namespace Example
{
    /// <summary>
    /// The start: `dotnet run --project example [-- [--data DIR] [SCENE [ARGS...]]]`, then commands on
    /// standard input (`help` lists them).
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data");
            var rest = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else rest.Add(args[i]);
            }
            string scene = rest.Count > 0 ? rest[0] : "Init";
            var host = new Host(data, scene, rest.Count > 1 ? rest.GetRange(1, rest.Count - 1).ToArray() : new string[0]);
            host.Wait(0);
            string line;
            while (!host.quit && (line = Console.ReadLine()) != null)
                host.Run(line);
        }
    }
}

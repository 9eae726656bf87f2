using System;
using System.IO;
using Example;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>A fresh data folder for each game the tests start, as a new install has.</summary>
    public static class Play
    {
        public static string NewData() => Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

        public static Host Start(string scene = "Init", params string[] args) => new Host(NewData(), scene, args);
    }
}

// Stand-in for Firebase's Realtime Database (Firebase.Database): a small working replacement on a
// local JSON file, never a network address. Every database URL the code sets is served by the same
// file: the shipped start (Firebase/database.json beside the program) is copied on first use into
// the host's data folder, and the game reads and writes that live copy. Tasks come back completed;
// a ContinueWith made in a frame runs on the engine's main loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Database
{
    public sealed class FirebaseDatabase
    {
        /// <summary>The shipped starting content.</summary>
        static readonly string shippedFile = Path.Combine(AppContext.BaseDirectory, "Firebase", "database.json");

        /// <summary>The live copy in the host's data folder, made from the shipped file on first use.</summary>
        public static string liveFile => Path.Combine(Engine.dataPath, "database.json");

        public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase();

        FirebaseDatabase() { }

        public DatabaseReference RootReference => new DatabaseReference(new string[0]);

        internal static JsonObject Load()
        {
            if (!File.Exists(liveFile)) File.Copy(shippedFile, liveFile);
            var root = JsonNode.Parse(File.ReadAllText(liveFile)) as JsonObject ?? new JsonObject();
            Prune(root);
            return root;
        }

        internal static void Save(JsonObject root)
        {
            Prune(root);
            File.WriteAllText(liveFile, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
        }

        /// <summary>The database keeps no empty objects and no nulls.</summary>
        static void Prune(JsonObject o)
        {
            foreach (var pair in o.ToList())
            {
                if (pair.Value is JsonObject child) Prune(child);
                if (pair.Value == null || pair.Value is JsonObject { Count: 0 }) o.Remove(pair.Key);
            }
        }

        internal static string[] Split(string path) => path.Split('/', StringSplitOptions.RemoveEmptyEntries);

        internal static JsonNode Find(JsonNode node, IEnumerable<string> path)
        {
            foreach (string key in path) node = (node as JsonObject)?[key];
            return node;
        }
    }

    public class Query
    {
        internal readonly string[] path;

        internal Query(string[] path) { this.path = path; }

        public Task<DataSnapshot> GetValueAsync() =>
            Task.FromResult(new DataSnapshot(FirebaseDatabase.Find(FirebaseDatabase.Load(), path)));
    }

    public sealed class DatabaseReference : Query
    {
        internal DatabaseReference(string[] path) : base(path) { }

        /// <summary>A reference below this one; the path may hold several keys separated by '/'.</summary>
        public DatabaseReference Child(string pathString) => new DatabaseReference(path.Concat(FirebaseDatabase.Split(pathString)).ToArray());

        /// <summary>Writes each key (a path below this reference, "a/b/c") in one go; a null value deletes it.</summary>
        public Task UpdateChildrenAsync(IDictionary<string, object> update)
        {
            JsonObject root = FirebaseDatabase.Load();
            foreach (var pair in update)
            {
                string[] full = path.Concat(FirebaseDatabase.Split(pair.Key)).ToArray();
                JsonObject parent = root;
                for (int i = 0; i < full.Length - 1 && parent != null; i++)
                {
                    if (!(parent[full[i]] is JsonObject next))
                    {
                        next = pair.Value == null ? null : new JsonObject();
                        if (next != null) parent[full[i]] = next;
                    }
                    parent = next;
                }
                if (parent == null) continue;
                if (pair.Value == null) parent.Remove(full[^1]);
                else parent[full[^1]] = ToNode(pair.Value);
            }
            FirebaseDatabase.Save(root);
            return Task.CompletedTask;
        }

        static JsonNode ToNode(object v) => v switch
        {
            null => null,
            string s => JsonValue.Create(s),
            bool b => JsonValue.Create(b),
            float or double or decimal => JsonValue.Create(Convert.ToDouble(v)),
            IDictionary<string, object> d => new JsonObject(d.Select(p => new KeyValuePair<string, JsonNode>(p.Key, ToNode(p.Value)))),
            IEnumerable list => new JsonArray(list.Cast<object>().Select(ToNode).ToArray()),
            IConvertible => JsonValue.Create(Convert.ToInt64(v)),
            _ => throw new ArgumentException("The database cannot store a " + v.GetType().Name),
        };
    }

    /// <summary>The data at a place in the database when it was read.</summary>
    public sealed class DataSnapshot
    {
        readonly JsonNode node;

        internal DataSnapshot(JsonNode node)
        {
            this.node = node;
        }

        public bool Exists => node != null;

        /// <summary>A Dictionary&lt;string, object&gt; for an object, a List&lt;object&gt; for an array,
        /// else a long, double, bool or string; null where nothing is stored.</summary>
        public object Value => ToValue(node);

        public long ChildrenCount => node is JsonObject o ? o.Count : 0;

        public DataSnapshot Child(string path)
        {
            string[] keys = FirebaseDatabase.Split(path);
            return new DataSnapshot(FirebaseDatabase.Find(node, keys));
        }

        public bool HasChild(string path) => Child(path).Exists;

        static object ToValue(JsonNode n)
        {
            switch (n)
            {
                case null: return null;
                case JsonObject o: return o.ToDictionary(p => p.Key, p => ToValue(p.Value));
                case JsonArray a: return a.Select(ToValue).ToList();
            }
            JsonElement e = n.GetValue<JsonElement>();
            switch (e.ValueKind)
            {
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.Number: return e.TryGetInt64(out long l) ? l : (object)e.GetDouble();
                default: return null;
            }
        }
    }
}

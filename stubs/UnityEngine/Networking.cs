// Stand-in for Unity's bundle download and cache (WWW.LoadFromCacheOrDownload, AssetBundle,
// AssetBundleRequest, Caching, Hash128). There is no network: a URL is served by the file of the
// same name in the replacement server's folder (WWW.serverRoot), and only while
// Application.internetReachability is not NotReachable. A bundle is a plain JSON file:
// { "More.prefab": { "MoreInfo": { ...the component's fields... } } }, asset name -> script type
// name -> the script's fields as JsonUtility reads them; a Sprite field holds a (blank) sprite's name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        /// <summary>The replacement server's folder: a URL is answered with the file named as the URL's last part.</summary>
        public static string serverRoot = Path.Combine(AppContext.BaseDirectory, "MoreServer");

        WWW(string url) { this.url = url; }

        public string url { get; }
        /// <summary>Null on success, else the failure.</summary>
        public string error { get; private set; }
        /// <summary>Null when the load failed.</summary>
        public AssetBundle assetBundle { get; private set; }
        public override bool keepWaiting => false;

        /// <summary>Loads the bundle's version from the cache, or downloads it and caches it under that version.</summary>
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash)
        {
            var www = new WWW(url);
            string cached = Caching.PathOf(url, hash);
            if (!File.Exists(cached))
            {
                string file = Path.Combine(serverRoot, Path.GetFileName(new Uri(url).AbsolutePath));
                if (Application.internetReachability == NetworkReachability.NotReachable) www.error = "Cannot resolve destination host";
                else if (!File.Exists(file)) www.error = "404 Not Found";
                if (www.error != null)
                {
                    Debug.LogError($"Failed to load {url}: {www.error}");
                    return www;
                }
                Directory.CreateDirectory(Path.GetDirectoryName(cached));
                File.Copy(file, cached);
            }
            www.assetBundle = new AssetBundle(File.ReadAllText(cached)) { name = Path.GetFileName(url) };
            return www;
        }

        public void Dispose() { }
    }

    public static class Caching
    {
        public static bool ready => true;

        public static bool IsVersionCached(string url, Hash128 hash) => File.Exists(PathOf(url, hash));

        /// <summary>The cache: the host's data folder's bundles/URL/version.</summary>
        internal static string PathOf(string url, Hash128 hash)
        {
            string folder = string.Concat(url.Select(c => char.IsLetterOrDigit(c) || c == '.' || c == '-' ? c : '_'));
            return Path.Combine(Engine.dataPath, "bundles", folder, hash.ToString());
        }
    }

    /// <summary>A 128-bit version number, written as 32 hex digits.</summary>
    public struct Hash128 : IEquatable<Hash128>
    {
        ulong high, low;

        /// <summary>Reads up to 32 hex digits as a number.</summary>
        public static Hash128 Parse(string hashString)
        {
            string hex = hashString.PadLeft(32, '0').Substring(0, 32);
            return new Hash128
            {
                high = ulong.Parse(hex.Substring(0, 16), NumberStyles.HexNumber),
                low = ulong.Parse(hex.Substring(16), NumberStyles.HexNumber),
            };
        }

        public override string ToString() => high.ToString("x16") + low.ToString("x16");
        public bool Equals(Hash128 other) => high == other.high && low == other.low;
        public override bool Equals(object obj) => obj is Hash128 h && Equals(h);
        public override int GetHashCode() => HashCode.Combine(high, low);
    }

    public class AssetBundle : Object
    {
        readonly JsonObject content;
        readonly List<Object> loaded = new List<Object>();

        internal AssetBundle(string text) { content = JsonNode.Parse(text).AsObject(); }

        /// <summary>Builds the named prefab asset (never awoken, as a prefab); null when the bundle has no such asset.</summary>
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object
        {
            Object asset = null;
            if (!destroyed && content[name] is JsonObject components)
            {
                GameObject go = Engine.BuildAsset(() => Build(Path.GetFileNameWithoutExtension(name), components));
                loaded.Add(go);
                asset = typeof(Component).IsAssignableFrom(typeof(T)) ? go.GetComponent(typeof(T)) : go;
            }
            return new AssetBundleRequest { asset = asset, isDone = true };
        }

        /// <summary>Closes the bundle; with true, the objects loaded from it are destroyed too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (Object o in loaded) Engine.DestroyNow(o);
            destroyed = true;
        }

        static GameObject Build(string name, JsonObject components)
        {
            var go = new GameObject(name);
            foreach (var pair in components)
            {
                Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(pair.Key)).FirstOrDefault(t => t != null);
                if (type == null)
                {
                    Debug.LogWarning($"The referenced script ({pair.Key}) on this Behaviour is missing!");
                    continue;
                }
                Component c = go.GetComponent(type) ?? go.AddComponent(type);
                JsonUtility.FromJsonOverwrite(pair.Value.ToJsonString(), c);
                Sprites(pair.Value, c);
            }
            return go;
        }

        /// <summary>JsonUtility leaves object references alone: a Sprite field named in the bundle gets a blank sprite of that name.</summary>
        static object Sprites(JsonNode node, object target)
        {
            if (node is JsonArray array && target is IList list)
            {
                for (int i = 0; i < array.Count && i < list.Count; i++) list[i] = Sprites(array[i], list[i]);
            }
            else if (node is JsonObject obj && target != null)
            {
                foreach (FieldInfo f in Serialization.Fields(target.GetType()))
                {
                    if (!obj.TryGetPropertyValue(f.Name, out JsonNode value)) continue;
                    if (f.FieldType == typeof(Sprite))
                    {
                        if (value is JsonValue v && v.TryGetValue(out string spriteName)) f.SetValue(target, Sprite.Placeholder(spriteName));
                    }
                    else if (!typeof(Object).IsAssignableFrom(f.FieldType) && !f.FieldType.IsPrimitive && f.FieldType != typeof(string))
                        f.SetValue(target, Sprites(value, f.GetValue(target)));
                }
            }
            return target;
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }
}

namespace UnityEngine.Networking
{
    /// <summary>Declared so that the game's `using UnityEngine.Networking;` resolves; the game calls nothing of it.</summary>
    public class UnityWebRequest { }
}

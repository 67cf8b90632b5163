// Stand-in for the Unity engine's asset bundles and bundle cache, not the engine. A bundle here is a JSON text
// file that we make; its assets are built by reflection when loaded:
//   {"name": "crosspromo", "assets": {
//     "PromoData": {"type": "PromoDataObject", "value": {"adInfo": {"count": 1, ...}}},
//     "IconA": {"type": "Sprite"},
//     "PNL": {"type": "GameObject", "value": {"active": true, "components": [{"type": "CrossPromoPopUp", "fields": {...}}],
//             "children": [{"name": "Panel", "active": false, "components": [...], "children": [...]}]}}}}
// "type" is a type name (short or full). Values: numbers, strings, bools, enum names, arrays (arrays and lists),
// objects (nested classes, dictionaries). A field of an engine object type takes "@path" (a GameObject of the same
// prefab: "@" its root, "@Panel/Button" a child) or "@path:Type" (a component on it); another string names
// another asset of the bundle. A manifest bundle holds {"type": "AssetBundleManifest", "value": {"bundles":
// {"crosspromo": "<Hash128 of that bundle file>"}}}.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text.Json;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		internal static readonly List<AssetBundle> loadedBundles = new List<AssetBundle>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		JsonElement assets;
		readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		AssetBundle() { }

		/// <summary>As in Unity, a bundle can't be loaded while another of the same name is.</summary>
		internal static AssetBundle Open(JsonElement root)
		{
			string name = root.GetProperty("name").GetString();
			if (loadedBundles.Exists(b => b.name == name))
			{
				Debug.LogError("The AssetBundle '" + name + "' can't be loaded because another AssetBundle with the same files is already loaded.");
				return null;
			}
			var bundle = new AssetBundle { name = name, assets = root.GetProperty("assets").Clone() };
			loadedBundles.Add(bundle);
			return bundle;
		}

		public static AssetBundle LoadFromFile(string path) =>
			File.Exists(path) ? Open(JsonDocument.Parse(File.ReadAllBytes(path)).RootElement) : null;

		public T LoadAsset<T>(string name) where T : Object => Load(name) as T;
		public T[] LoadAllAssets<T>() where T : Object =>
			assets.EnumerateObject().Where(a => typeof(T).IsAssignableFrom(FindType(a.Value.GetProperty("type").GetString())))
				.Select(a => (T)Load(a.Name)).ToArray();

		/// <summary>The bundle is gone after this; with true, so are the assets loaded from it (not their clones).</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects) foreach (Object o in loaded.Values) DestroyImmediate(o);
			loadedBundles.Remove(this);
			DestroyImmediate(this);
		}

		internal void Forget(Object asset)
		{
			foreach (string key in loaded.Where(p => ReferenceEquals(p.Value, asset)).Select(p => p.Key).ToList()) loaded.Remove(key);
		}

		internal static void HostReset() => loadedBundles.Clear();

		/// <summary>Loading an asset twice gives the same object, as in Unity.</summary>
		Object Load(string name)
		{
			if (loaded.TryGetValue(name, out Object o)) return o;
			if (!assets.TryGetProperty(name, out JsonElement a)) return null;
			Type type = FindType(a.GetProperty("type").GetString());
			a.TryGetProperty("value", out JsonElement v);
			o = type == typeof(GameObject) ? BuildPrefab(name, v) : (Object)Make(type, v, null);
			o.name = name;
			return loaded[name] = o;
		}

		internal static Type FindType(string name)
		{
			if (types.TryGetValue(name, out Type t)) return t;
			var all = AppDomain.CurrentDomain.GetAssemblies()
				.Where(a => a == typeof(Object).Assembly || a.GetReferencedAssemblies().Any(r => r.Name == "Stubs"))
				.SelectMany(a => a.GetTypes()).ToList();
			return types[name] = all.FirstOrDefault(x => x.FullName == name) ?? all.First(x => x.Name == name);
		}

		/// <summary>A prefab asset: its root is marked so that it takes no part in the scene until instantiated.</summary>
		GameObject BuildPrefab(string name, JsonElement v)
		{
			var paths = new Dictionary<string, GameObject>();
			var fills = new List<(Component, JsonElement)>();
			Node(new GameObject(name) { isPrefabAsset = true, activeInHierarchyValue = false }, "", v, paths, fills);
			foreach (var (c, f) in fills) Fill(c, f, paths); // after every object exists, so references resolve
			return paths[""];
		}

		static void Node(GameObject go, string path, JsonElement v, Dictionary<string, GameObject> paths, List<(Component, JsonElement)> fills)
		{
			paths[path] = go;
			if (v.TryGetProperty("active", out JsonElement active)) go.SetActive(active.GetBoolean());
			if (v.TryGetProperty("components", out JsonElement cs))
				foreach (JsonElement c in cs.EnumerateArray())
				{
					Component comp = go.AddComponent(FindType(c.GetProperty("type").GetString()));
					if (c.TryGetProperty("fields", out JsonElement f)) fills.Add((comp, f));
				}
			if (v.TryGetProperty("children", out JsonElement children))
				foreach (JsonElement c in children.EnumerateArray())
				{
					string n = c.GetProperty("name").GetString();
					var child = new GameObject(n);
					child.transform.SetParent(go.transform, false);
					Node(child, path == "" ? n : path + "/" + n, c, paths, fills);
				}
		}

		/// <summary>Sets fields (public or not, on the type or a base) or else properties, by name.</summary>
		void Fill(object o, JsonElement v, Dictionary<string, GameObject> prefab)
		{
			foreach (JsonProperty p in v.EnumerateObject())
			{
				if (o is IDictionary d) { d[p.Name] = Make(o.GetType().GetGenericArguments()[1], p.Value, prefab); continue; }
				FieldInfo f = null;
				for (Type t = o.GetType(); f == null && t != null; t = t.BaseType) f = t.GetField(p.Name, Fields);
				if (f != null) f.SetValue(o, Make(f.FieldType, p.Value, prefab));
				else { PropertyInfo pi = o.GetType().GetProperty(p.Name); pi.SetValue(o, Make(pi.PropertyType, p.Value, prefab)); }
			}
		}

		/// <summary>A value of type t from its JSON. Classes without a parameterless constructor are made without one
		/// (as Unity's serializer does), so their fields start at zero unless the JSON sets them.</summary>
		object Make(Type t, JsonElement v, Dictionary<string, GameObject> prefab)
		{
			switch (v.ValueKind)
			{
				case JsonValueKind.Null: return null;
				case JsonValueKind.True: case JsonValueKind.False: return v.GetBoolean();
				case JsonValueKind.Number: return t.IsEnum ? Enum.ToObject(t, v.GetInt64()) : Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
				case JsonValueKind.String:
					string s = v.GetString();
					if (t == typeof(string)) return s;
					if (t.IsEnum) return Enum.Parse(t, s);
					if (t == typeof(Hash128)) return Hash128.Parse(s);
					if (!s.StartsWith("@")) return Load(s);
					string[] at = s.Substring(1).Split(':');
					return at.Length > 1 ? prefab[at[0]].GetComponent(FindType(at[1])) : prefab[at[0]];
				case JsonValueKind.Array:
					Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
					var items = v.EnumerateArray().Select(x => Make(e, x, prefab)).ToList();
					IList list = t.IsArray ? Array.CreateInstance(e, items.Count) : (IList)Activator.CreateInstance(t);
					for (int i = 0; i < items.Count; i++) if (t.IsArray) list[i] = items[i]; else list.Add(items[i]);
					return list;
			}
			object o = t.IsValueType || t.GetConstructor(Fields & ~BindingFlags.DeclaredOnly, Type.EmptyTypes) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			if (v.ValueKind == JsonValueKind.Object) Fill(o, v, prefab);
			return o;
		}
	}

	public class AssetBundleManifest : Object
	{
		Dictionary<string, Hash128> bundles = new Dictionary<string, Hash128>();
		public Hash128 GetAssetBundleHash(string assetBundleName) => bundles.TryGetValue(assetBundleName, out Hash128 h) ? h : default;
	}

	public class ScriptableObject : Object { }

	public readonly record struct Hash128(ulong u64_0, ulong u64_1)
	{
		public static Hash128 Parse(string hashString) => new Hash128(
			ulong.Parse(hashString.Substring(0, 16), NumberStyles.HexNumber), ulong.Parse(hashString.Substring(16, 16), NumberStyles.HexNumber));
		public override string ToString() => u64_0.ToString("x16") + u64_1.ToString("x16");
		/// <summary>Here: the MD5 of the data.</summary>
		public static Hash128 Compute(byte[] data) => Parse(Convert.ToHexString(MD5.HashData(data)));
	}

	/// <summary>Downloaded bundles by URL and version, on disk under persistentDataPath/Caching so they outlive a run.</summary>
	public static class Caching
	{
		public static bool ready => true;
		public static bool compressionEnabled { get; set; }
		static string Root => Application.persistentDataPath + "/Caching";
		internal static string PathFor(string url, uint version) => Path.Combine(Root, Uri.EscapeDataString(url), version.ToString());

		public static bool ClearCache()
		{
			if (Directory.Exists(Root)) Directory.Delete(Root, true);
			return true;
		}

		/// <summary>Of the cached copies of that bundle, keeps only the one whose content has that hash.</summary>
		public static bool ClearOtherCachedVersions(string assetBundleName, Hash128 hash)
		{
			foreach (FileInfo f in Directory.CreateDirectory(Root).GetFiles("*", SearchOption.AllDirectories))
			{
				byte[] b = File.ReadAllBytes(f.FullName);
				if (JsonDocument.Parse(b).RootElement.GetProperty("name").GetString() == assetBundleName && Hash128.Compute(b) != hash) f.Delete();
			}
			return true;
		}
	}
}

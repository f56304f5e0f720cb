// Stand-in for Unity's Resources (not Unity's code): reads the Resources folder beside the build output; prefabs come from Engine.Prefabs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		// loaded assets stay the same objects, as in Unity, until Engine.Reset
		static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();
		static Resources() { Engine.ResetHooks += s_loaded.Clear; }

		static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
		public static Object Load(string path, Type type)
		{
			if (Engine.Prefabs.TryGetValue(path, out var make))
			{
				if (!s_loaded.TryGetValue("prefab:" + path, out var o) || o == null) s_loaded["prefab:" + path] = o = make();
				var go = (GameObject)o;
				return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : type.IsInstanceOfType(go) ? go : null;
			}
			// Retries without the extension, so a path that has one still loads here, unlike
			// Unity, which finds nothing when the extension is given.
			string file = Find(path) ?? (Path.HasExtension(path) ? Find(Path.ChangeExtension(path, null)) : null);
			return file == null ? null : Asset(file, type);
		}

		public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
		public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
		static Object[] LoadAll(string path, Type type)
		{
			string dir = Dir(path);
			string[] files = dir != null ? Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal).ToArray()
				: Find(path) is string f1 ? new[] { f1 } : new string[0];
			return files.Select(f => Asset(f, type)).Where(o => o != null).ToArray();
		}

		/// <summary>
		/// Frees nothing, unlike Unity, and loaded assets stay cached until Engine.Reset.
		/// </summary>
		public static void UnloadUnusedAssets() { }

		// a folder under Resources, matched without case as Unity does
		static string Dir(string path)
		{
			string d = Root;
			foreach (string s in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
			{
				if (!Directory.Exists(d)) return null;
				d = Directory.GetDirectories(d).FirstOrDefault(x => string.Equals(Path.GetFileName(x), s, StringComparison.OrdinalIgnoreCase));
				if (d == null) return null;
			}
			return Directory.Exists(d) ? d : null;
		}

		static string Find(string path)
		{
			int i = path.LastIndexOf('/');
			string dir = Dir(i < 0 ? "" : path.Substring(0, i)), name = path.Substring(i + 1);
			return dir == null ? null : Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal)
				.FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
		}

		// .png/.jpg: a Texture2D (a Sprite when asked); anything else: a TextAsset
		static Object Asset(string file, Type type)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			bool image = ext == ".png" || ext == ".jpg" || ext == ".jpeg", sprite = image && type == typeof(Sprite);
			string key = (sprite ? "sprite:" : "") + file;
			if (!s_loaded.TryGetValue(key, out var o) || o == null)
			{
				if (sprite) { var t = (Texture2D)Asset(file, typeof(Texture2D)); o = Sprite.Create(t, new Rect(0f, 0f, t.width, t.height), new Vector2(0.5f, 0.5f)); }
				else if (image) { var t = new Texture2D(2, 2); t.LoadImage(File.ReadAllBytes(file)); o = t; }
				else o = new TextAsset(File.ReadAllBytes(file));
				o.name = Path.GetFileNameWithoutExtension(file);
				s_loaded[key] = o;
			}
			return type.IsInstanceOfType(o) ? o : null;
		}
	}
}

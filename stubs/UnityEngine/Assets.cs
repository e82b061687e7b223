// Stand-in for the Unity engine's Resources, Texture, Texture2D, Sprite, Material and Renderer (the renderer prints what it would show).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }

	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }

		// Width and height from a PNG header; false for other data.
		internal bool ReadSize(byte[] data)
		{
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; name = ""; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; internal set; }
	}

	public class Material : Object
	{
		internal Renderer mOwner;
		internal Texture mMainTexture;

		// Setting a different texture on a scene object's renderer prints `[render] PATH texture NAME`.
		public Texture mainTexture
		{
			get { return mMainTexture; }
			set
			{
				if (ReferenceEquals(mMainTexture, value)) return;
				mMainTexture = value;
				GameObject go = mOwner?.gameObject;
				if (Alive(go) && !go.IsPrefab) Engine.Print("[render] " + Engine.PathOf(go) + " texture " + (value is null ? "none" : value.name));
			}
		}
	}

	public class Renderer : Component
	{
		Material mMaterial;

		public Material material
		{
			get { return mMaterial ??= new Material { name = name, mOwner = this }; }
			set { mMaterial = value; if (value is not null) value.mOwner = this; }
		}

		internal override void OnCloned()
		{
			if (mMaterial is not null) mMaterial = new Material { name = mMaterial.name, mOwner = this, mMainTexture = mMaterial.mMainTexture };
		}
	}

	public class MeshRenderer : Renderer { }

	public static class Resources
	{
		static readonly Dictionary<(string, Type), Object> sLoaded = new Dictionary<(string, Type), Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		// Files under Engine.ResourcesRoot named path.* (any extension): a Texture2D or a Sprite of it; anything else is null.
		public static Object Load(string path, Type type)
		{
			bool sprite = type == typeof(Sprite);
			if (!sprite && !type.IsAssignableFrom(typeof(Texture2D))) return null;
			if (sLoaded.TryGetValue((path, type), out Object found)) return found;
			string full = Path.Combine(Engine.ResourcesRoot, path), dir = Path.GetDirectoryName(full), file = Path.GetFileName(full);
			string match = Directory.Exists(dir) ? Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == file) : null;
			if (match == null) return null;
			var tex = new Texture2D(0, 0) { name = file };
			tex.ReadSize(File.ReadAllBytes(match));
			return sLoaded[(path, type)] = sprite ? new Sprite { name = file, texture = tex } : tex;
		}
	}
}

// Stand-in for the game engine's asset loading and audio; no part of the game. Assets are read
// from Assets/Resources next to the program: PNG images, WAV sounds, and small text files for
// prefabs (.prefab) and materials (.mat). No sound is played: sources only keep time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

		static string Root => Path.Combine(AppContext.BaseDirectory, "Assets", "Resources");

		/// <summary>The asset at the path (no extension) as the type asked for, or null.</summary>
		public static Object Load(string path, Type type)
		{
			if (cache.TryGetValue((path, type), out var cached)) return cached;
			string dir = Path.GetDirectoryName(Path.Combine(Root, path)), stem = Path.GetFileName(path);
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == stem) : null;
			var asset = file == null ? null : Read(file, type);
			if (asset is GameObject prefab && type != typeof(GameObject)) asset = prefab.GetComponent(type);
			return cache[(path, type)] = asset;
		}

		/// <summary>Every asset in the folder; images come as textures.</summary>
		public static Object[] LoadAll(string path)
		{
			string dir = Path.Combine(Root, path);
			if (!Directory.Exists(dir)) return new Object[0];
			return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => Load(Path.Combine(path, Path.GetFileNameWithoutExtension(f)), Path.GetExtension(f) == ".png" ? typeof(Texture2D) : typeof(Object)))
				.Where(a => a != null).ToArray();
		}

		static Object Read(string file, Type type)
		{
			string name = Path.GetFileNameWithoutExtension(file);
			switch (Path.GetExtension(file))
			{
				case ".png":
					byte[] png = File.ReadAllBytes(file);
					int w = BigEndian(png, 16), h = BigEndian(png, 20);
					if (type == typeof(Sprite)) return new Sprite(name, w, h);
					return new Texture2D(w, h) { name = name };
				case ".wav": return new AudioClip(name, File.ReadAllBytes(file));
				case ".mat": return ReadMaterial(file);
				case ".prefab": return ReadPrefab(file);
				default: return null;
			}
		}

		static int BigEndian(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];

		static IEnumerable<string[]> Lines(string file) =>
			File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")).Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries));

		static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

		static Material ReadMaterial(string file)
		{
			var material = new Material { name = Path.GetFileNameWithoutExtension(file) };
			foreach (var p in Lines(file))
				if (p[0] == "color") material.color = new Color(F(p[1]), F(p[2]), F(p[3]), F(p[4]));
			return material;
		}

		// One line a setting or component: layer N, position X Y Z, scale X Y Z, Camera SIZE,
		// GUIText, SpriteRenderer, MeshRenderer, MeshFilter quad (a 1 x 1 quad about the centre).
		static GameObject ReadPrefab(string file)
		{
			var obj = new GameObject(Path.GetFileNameWithoutExtension(file), true);
			foreach (var p in Lines(file))
			{
				switch (p[0])
				{
					case "layer": obj.layer = int.Parse(p[1]); break;
					case "position": obj.transform.localPosition = new Vector3(F(p[1]), F(p[2]), F(p[3])); break;
					case "scale": obj.transform.localScale = new Vector3(F(p[1]), F(p[2]), F(p[3])); break;
					case "Camera": obj.AddComponent<Camera>().orthographicSize = F(p[1]); break;
					case "GUIText": obj.AddComponent<GUIText>(); break;
					case "SpriteRenderer": obj.AddComponent<SpriteRenderer>(); break;
					case "MeshRenderer": obj.AddComponent<MeshRenderer>(); break;
					case "MeshFilter":
						obj.AddComponent<MeshFilter>().mesh.vertices = new[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0) };
						obj.GetComponent<MeshFilter>().mesh.triangles = new[] { 0, 2, 1, 2, 3, 1 };
						break;
				}
			}
			return obj;
		}
	}

	public sealed class AudioClip : Object
	{
		internal int frequency { get; }
		internal int samples { get; }
		public float length => frequency == 0 ? 0 : samples / (float)frequency;

		// Reads the sample rate and the data size from the WAV header.
		internal AudioClip(string name, byte[] wav)
		{
			this.name = name;
			int channels = BitConverter.ToInt16(wav, 22), bits = BitConverter.ToInt16(wav, 34);
			frequency = BitConverter.ToInt32(wav, 24);
			for (int i = 12; i + 8 <= wav.Length; i += 8 + BitConverter.ToInt32(wav, i + 4))
				if (wav[i] == 'd' && wav[i + 1] == 'a' && wav[i + 2] == 't' && wav[i + 3] == 'a')
					samples = BitConverter.ToInt32(wav, i + 4) / Math.Max(1, channels * bits / 8);
		}
	}

	public sealed class AudioSource : Behaviour
	{
		float position;

		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public bool isPlaying { get; private set; }

		public int timeSamples { get => (int)position; set => position = value; }

		public void Play() => isPlaying = clip != null;

		public void Stop() => isPlaying = false;

		// Moves the play position on while playing; a clip that does not loop stops at its end.
		internal void Advance(float seconds)
		{
			position += seconds * clip.frequency;
			if (position < clip.samples) return;
			if (loop && clip.samples > 0) position %= clip.samples;
			else { position = 0; isPlaying = false; }
		}

		// Leaves a "One shot audio" object holding the clip until its length has passed.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			var obj = new GameObject("One shot audio");
			obj.transform.position = position;
			var source = obj.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.Play();
			Destroy(obj, clip.length);
		}
	}
}

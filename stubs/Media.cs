// Stand-in of Unity 4's textures, sound, cameras, renderers, animation and WWW, for running the game's
// scripts here. Nothing is rendered or played; Texture2D.LoadImage decodes PNG and JPEG with StbImageSharp,
// WWW reads file:// and http:// URLs for real.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using StbImageSharp;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		/// <summary>
		/// Only width and height are taken from the decoded image and no pixels are kept, whereas
		/// Unity's LoadImage replaces the texture's contents with the image.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			try
			{
				ImageResult image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
				width = image.Width;
				height = image.Height;
				return true;
			}
			catch (Exception) { return false; }
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Play(ulong delay) { }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
	}

	public class Material : Object
	{
		public Texture mainTexture;
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		Material shared;
		public Material material { get { return shared ?? (shared = new Material()); } set { shared = value; } }
		internal override Component CloneComponent()
		{
			var r = (Renderer)base.CloneComponent();
			if (shared != null) r.shared = new Material { name = shared.name, mainTexture = shared.mainTexture, color = shared.color };
			return r;
		}
	}

	public class AnimationState
	{
		public string name;
		public float time, speed = 1, length = 1;
		public bool enabled;
		internal AnimationState Copy() { return (AnimationState)MemberwiseClone(); }
	}

	public class Animation : Behaviour, IEnumerable
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState { name = name };
				return s;
			}
		}

		public IEnumerator GetEnumerator() { return states.Values.ToList().GetEnumerator(); }
		public bool Play(string name) { Stop(); this[name].enabled = true; return true; }
		/// <summary>
		/// Switches at once through Play, which stops every other state; Unity fades over time.
		/// </summary>
		public void CrossFade(string name) { Play(name); }
		public void Blend(string name, float targetWeight, float fadeLength) { this[name].enabled = true; }
		public void Stop() { foreach (AnimationState s in states.Values) { s.enabled = false; s.time = 0; } }

		// Enabled states' time goes on by scaled time x speed.
		internal void Advance()
		{
			if (!enabled) return;
			foreach (AnimationState s in states.Values) if (s.enabled) s.time += Time.deltaTime * s.speed;
		}

		internal override Component CloneComponent()
		{
			var a = (Animation)base.CloneComponent();
			a.states = states.ToDictionary(kv => kv.Key, kv => kv.Value.Copy());
			return a;
		}
	}

	public class WWW
	{
		public byte[] bytes;
		public string error;

		public WWW(string url)
		{
			try
			{
				var uri = new Uri(url);
				// The download finishes inside the constructor, with a 10 second timeout, so the
				// object is complete before any yield; Unity's WWW downloads in the background.
				if (uri.IsFile) bytes = File.ReadAllBytes(uri.LocalPath);
				else using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) }) bytes = client.GetByteArrayAsync(uri).Result;
			}
			catch (Exception e) { error = (e is AggregateException ? e.InnerException : e).Message; }
		}

		public Texture2D texture
		{
			get
			{
				var t = new Texture2D(2, 2);
				if (bytes != null) t.LoadImage(bytes);
				return t;
			}
		}
	}
}

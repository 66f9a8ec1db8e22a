// Stand-in for Unity's engine (UnityEngine): plain renderer, art and audio data holders. Nothing is
// drawn or heard; an AudioSource reports the clips it starts so the start can list them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Blank placeholder art, known by its name.</summary>
	public class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureScale = new Vector2(1f, 1f);
		public Vector2 mainTextureOffset;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices;
		public Vector2[] uv;
		public int[] triangles;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
		public int sortingOrder;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class AudioClip : Object
	{
		public float length;

		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		/// <summary>Host: the names of the clips started, in order.</summary>
		public static readonly List<string> clipsStarted = new List<string>();

		public AudioClip clip;
		float fStartTime = float.NegativeInfinity;

		/// <summary>True for the clip's length of game time after Play.</summary>
		public bool isPlaying { get { return clip != null && Time.time < fStartTime + clip.length; } }

		public void Play()
		{
			fStartTime = Time.time;
			if (clip != null)
			{
				clipsStarted.Add(clip.name);
			}
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
}

// MapGrid names this namespace; a namespace reaches other assemblies only through a type in it.
namespace UnityEngine.UI
{
	internal static class Placeholder
	{
	}
}

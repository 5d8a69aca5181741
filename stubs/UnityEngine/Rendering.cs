// Stand-in for the Unity engine (not Unity itself): cameras for orthographic views along +z,
// box colliders and ray casts, renderers, textures, immediate-mode GUI that records what it
// draws, and audio that prints what it plays. Nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public Color backgroundColor = Color.black;
		/// <summary>
		/// This is true by default, whereas a new Unity camera starts as perspective. The point
		/// conversions below use orthographic maths whatever this flag says.
		/// </summary>
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public Rect rect = new Rect(0, 0, 1, 1);
		public RenderTexture targetTexture;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.objects)
				{
					Camera cam = go.GetComponent<Camera>();
					if (go.tag == "MainCamera" && cam && cam.enabled && go.activeInHierarchy)
						return cam;
				}
				return null;
			}
		}

		public int pixelWidth { get { return Mathf.RoundToInt(rect.width * Screen.width); } }
		public int pixelHeight { get { return Mathf.RoundToInt(rect.height * Screen.height); } }

		private Vector3 HalfExtent()
		{
			float aspect = pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight;
			return new Vector3(orthographicSize * aspect, orthographicSize, 1f);
		}

		public Vector3 WorldToScreenPoint(Vector3 point)
		{
			Vector3 c = transform.position;
			Vector3 half = HalfExtent();
			return new Vector3(
				rect.x * Screen.width + ((point.x - c.x) / half.x + 1f) * 0.5f * pixelWidth,
				rect.y * Screen.height + ((point.y - c.y) / half.y + 1f) * 0.5f * pixelHeight,
				point.z - c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 point)
		{
			Vector3 c = transform.position;
			Vector3 half = HalfExtent();
			return new Vector3(
				c.x + ((point.x - rect.x * Screen.width) / pixelWidth * 2f - 1f) * half.x,
				c.y + ((point.y - rect.y * Screen.height) / pixelHeight * 2f - 1f) * half.y,
				c.z + point.z);
		}

		public Ray ScreenPointToRay(Vector3 point)
		{
			// The ray always points along +z, whatever the camera's rotation. Unity aims the ray
			// along the way the camera faces.
			return new Ray(ScreenToWorldPoint(new Vector3(point.x, point.y, nearClipPlane)), Vector3.forward);
		}

		/// <summary>
		/// Renders now: the camera's OnPreRender, OnRenderImage and OnPostRender run.
		/// </summary>
		public void Render()
		{
			Engine.Render(this);
		}
	}

	public class Collider : Behaviour
	{
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float distance;
			if (!enabled || !gameObject.activeInHierarchy || !Intersect(ray, out distance) || distance > maxDistance)
				return false;
			hitInfo = new RaycastHit { collider = this, distance = distance, point = ray.origin + ray.direction * distance };
			return true;
		}

		internal virtual bool Intersect(Ray ray, out float distance)
		{
			distance = 0;
			return false;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		/// <summary>
		/// The box is axis-aligned and ignores the transform's rotation, which Unity applies.
		/// Because near starts at 0, a ray that starts inside the box hits at distance 0, while
		/// Unity's ray casts don't report colliders the ray starts inside.
		/// </summary>
		internal override bool Intersect(Ray ray, out float distance)
		{
			Vector3 scale = transform.lossyScale;
			Vector3 mid = transform.position + Vector3.Scale(scale, center);
			Vector3 half = Vector3.Scale(scale, size) * 0.5f;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
			float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { mid.x - Math.Abs(half.x), mid.y - Math.Abs(half.y), mid.z - Math.Abs(half.z) };
			float[] hi = { mid.x + Math.Abs(half.x), mid.y + Math.Abs(half.y), mid.z + Math.Abs(half.z) };
			float near = 0f;
			float far = float.PositiveInfinity;
			distance = 0;
			for (int i = 0; i < 3; ++i)
			{
				if (d[i] == 0)
				{
					if (o[i] < lo[i] || o[i] > hi[i])
						return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i];
				float t2 = (hi[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			distance = near;
			return near <= far;
		}
	}

	public static class Physics
	{
		/// <summary>Nearest enabled collider on an active object along the ray.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (GameObject go in Engine.objects)
				foreach (Component c in go.components)
					if (c is Collider col && col.Raycast(ray, out RaycastHit hit, maxDistance) && (!found || hit.distance < hitInfo.distance))
					{
						hitInfo = hit;
						found = true;
					}
			return found;
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;

		public Material()
		{
		}

		public Material(string name)
		{
			this.name = name;
		}
	}

	public class Renderer : Behaviour
	{
		private Material ownMaterial;

		public Material material
		{
			get { return ownMaterial ?? (ownMaterial = new Material(gameObject.name)); }
			set { ownMaterial = value; }
		}
	}

	public class LineRenderer : Renderer
	{
		public float startWidth;
		public float endWidth;
		public Vector3[] positions = new Vector3[0];

		public void SetWidth(float start, float end)
		{
			startWidth = start;
			endWidth = end;
		}

		public void SetVertexCount(int count)
		{
			Array.Resize(ref positions, count);
		}

		public void SetPosition(int index, Vector3 position)
		{
			positions[index] = position;
		}
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Texture2D : Texture
	{
		public bool applied;
		public Rect readArea;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>Reads from the screen; the stand-in draws nothing, so only the area is kept.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			readArea = source;
			applied = false;
		}

		public void Apply()
		{
			applied = true;
		}
	}

	public static class Graphics
	{
		public static void Blit(RenderTexture source, RenderTexture dest, Material mat)
		{
			Engine.Print("blit " + source.width + "x" + source.height + " through " + (mat ? mat.name : "no material") + " to " + (dest ? dest.name : "the screen"));
		}
	}

	public class Font : Object
	{
		public Font()
		{
		}

		public Font(string name)
		{
			this.name = name;
		}
	}

	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight,
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public Font font;
		public TextAnchor alignment;
		public GUIStyleState normal = new GUIStyleState();
	}

	/// <summary>
	/// Records each label and button drawn this frame (Engine.drawn); a button reports a press
	/// when a touch began inside it this frame. Rects count from the top-left, as in Unity.
	/// </summary>
	public static class GUI
	{
		public static void Label(Rect position, string text, GUIStyle style)
		{
			Engine.drawn.Add(new DrawnText { text = text, rect = position, color = style.normal.textColor });
		}

		public static bool Button(Rect position, string text)
		{
			Engine.drawn.Add(new DrawnText { text = text, rect = position, color = Color.black });
			foreach (Touch t in Engine.touches)
				if (t.phase == TouchPhase.Began && position.Contains(new Vector2(t.position.x, Screen.height - t.position.y)))
					return true;
			return false;
		}
	}

	public class AudioClip : Object
	{
		public AudioClip(string name)
		{
			this.name = name;
		}
	}

	/// <summary>
	/// Prints a line for each clip played, paused or resumed; a muted source prints nothing. A
	/// source without a clip of its own pauses and resumes its one-shots.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool mute;
		public bool isPlaying;

		private void Say(string line)
		{
			if (!mute)
				Engine.Print("sound: " + line);
		}

		private string Playing()
		{
			return clip ? clip.name + (loop ? " (loop)" : string.Empty) : "one-shots";
		}

		public void Play()
		{
			isPlaying = true;
			Say("play " + Playing());
		}

		public void PlayOneShot(AudioClip shot)
		{
			Say("play " + shot.name);
		}

		public void Stop()
		{
			isPlaying = false;
		}

		/// <summary>
		/// isPlaying stays true while paused here. In Unity a paused source reports false.
		/// </summary>
		public void Pause()
		{
			Say("pause " + Playing());
		}

		public void UnPause()
		{
			Say("resume " + Playing());
		}
	}
}

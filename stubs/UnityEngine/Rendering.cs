// Stand-in for the engine: the renderer, plain. The host renders each enabled camera each frame (OnPreCull, OnPreRender,
// then the OnRenderImage chain of its scripts); a draw is recorded in Host.Draws, not drawn. Shader.Find reads the
// names that the shipped .shader files declare.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public enum RenderTextureFormat { ARGB32, Default }
	public enum TextureFormat { RGB24, ARGB32 }

	public partial class Texture2D
	{
		Color[] m_pixels;
		/// <summary>
		/// The format and mipmap arguments are ignored here, while Unity uses them to create the
		/// texture.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		Color[] Pixels { get { return m_pixels ?? (m_pixels = new Color[width * height]); } }
		public void SetPixel(int x, int y, Color color) { Pixels[y * width + x] = color; }
		public Color GetPixel(int x, int y) { return Pixels[y * width + x]; }
		public void Apply() { }
	}

	public class RenderTexture : Texture
	{
		public int depth;
		public RenderTextureFormat format;
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { this.width = width; this.height = height; this.depth = depth; this.format = format; }
		/// <summary>
		/// Each call makes a new texture and ReleaseTemporary does nothing, while Unity reuses
		/// released textures from a pool.
		/// </summary>
		public static RenderTexture GetTemporary(int width, int height) { return new RenderTexture(width, height, 0, RenderTextureFormat.Default); }
		public static void ReleaseTemporary(RenderTexture temp) { }
	}

	public class Shader : Object
	{
		static Dictionary<string, Shader> s_assets;

		public static Shader Find(string name)
		{
			if (s_assets == null)
			{
				s_assets = new Dictionary<string, Shader>();
				foreach (string file in Directory.EnumerateFiles(AppContext.BaseDirectory, "*.shader", SearchOption.AllDirectories))
				{
					Match m = Regex.Match(File.ReadAllText(file), "Shader\\s+\"([^\"]+)\"");
					if (m.Success) s_assets[m.Groups[1].Value] = new Shader { name = m.Groups[1].Value };
				}
			}
			Shader shader;
			return s_assets.TryGetValue(name, out shader) ? shader : null;
		}
	}

	public class Material : Object
	{
		SortedDictionary<string, object> m_properties = new SortedDictionary<string, object>(StringComparer.Ordinal);
		public Shader shader;
		public Material(Shader shader) { this.shader = shader; }
		public Texture mainTexture { get { object t; m_properties.TryGetValue("_MainTex", out t); return t as Texture; } set { SetTexture("_MainTex", value); } }
		public void SetTexture(string propertyName, Texture texture) { m_properties[propertyName] = texture; }
		public void SetFloat(string propertyName, float value) { m_properties[propertyName] = value; }

		internal string Describe()
		{
			string text = shader ? shader.name : "no shader";
			foreach (KeyValuePair<string, object> p in m_properties)
			{
				Texture t = p.Value as Texture;
				if (p.Key == "_MainTex") continue;
				text += " " + p.Key + "=" + (p.Value is float ? ((float)p.Value).ToString("0.###", CultureInfo.InvariantCulture)
					: !t ? "none" : !string.IsNullOrEmpty(t.name) ? t.name : t.width + "x" + t.height);
			}
			return text;
		}
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { Host.Draws.Add("copy"); }
		public static void Blit(Texture source, RenderTexture dest, Material mat)
		{
			mat.mainTexture = source;
			Host.Draws.Add(mat.Describe());
		}
	}

	public partial class Camera : Behaviour
	{
		const float Focal = 1.7320508f; // 1 / tan(30°): a 60° field of view
		public Rect rect = new Rect(0, 0, 1, 1);
		public static Camera current { get; private set; }
		public static void SetupCurrent(Camera cam) { current = cam; }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = transform.InverseTransformPoint(position);
			// The camera rect's x and y are ignored, so a viewport is placed as if it began at the
			// screen's corner, while Unity adds that offset to screen points.
			float w = Screen.width * rect.width / 2, h = Screen.height * rect.height / 2;
			return new Vector3(w + p.x / p.z * h * Focal, h + p.y / p.z * h * Focal, p.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float w = Screen.width * rect.width / 2, h = Screen.height * rect.height / 2;
			return transform.TransformPoint(new Vector3((position.x - w) * position.z / (h * Focal), (position.y - h) * position.z / (h * Focal), position.z));
		}
	}

	public partial class Component
	{
		public Camera camera { get { return GetComponent<Camera>(); } }
	}

	public static partial class Host
	{
		// What the last frame drew: "light <name> <type> cookie <name> <size>", "camera <name> <width>x<height>", "copy",
		// or a material's shader and its properties.
		public static List<string> Draws = new List<string>();
		static Dictionary<Type, MethodInfo> s_renderImage = new Dictionary<Type, MethodInfo>();

		static partial void Render()
		{
			Draws = new List<string>();
			foreach (Light light in Behaviours().OfType<Light>())
				if (light.m_onEnabled) Draws.Add("light " + light.name + " " + light.type + " cookie " + (light.cookie ? light.cookie.name : "none") + " " + light.cookieSize);
			foreach (Camera cam in Behaviours().OfType<Camera>())
			{
				if (!cam || !cam.m_onEnabled) continue;
				Camera.SetupCurrent(cam);
				MonoBehaviour[] scripts = cam.gameObject.m_components.OfType<MonoBehaviour>().ToArray();
				foreach (string message in new[] { "OnPreCull", "OnPreRender" })
					foreach (MonoBehaviour b in scripts)
						if (b.m_onEnabled) Call(b, message, null);
				int width = (int)(Screen.width * cam.rect.width), height = (int)(Screen.height * cam.rect.height);
				Draws.Add("camera " + cam.name + " " + width + "x" + height);
				RenderTexture image = new RenderTexture(width, height, 24, RenderTextureFormat.Default);
				foreach (MonoBehaviour b in scripts)
				{
					MethodInfo m = RenderImage(b.GetType());
					if (m == null || !b.m_onEnabled) continue;
					RenderTexture dest = new RenderTexture(width, height, 24, RenderTextureFormat.Default);
					try { m.Invoke(b, new object[] { image, dest }); }
					catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
					image = dest;
				}
			}
		}

		static MethodInfo RenderImage(Type type)
		{
			MethodInfo m;
			if (s_renderImage.TryGetValue(type, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, new[] { typeof(RenderTexture), typeof(RenderTexture) }, null);
			return s_renderImage[type] = m;
		}
	}
}

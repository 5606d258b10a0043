// The scene "Eclipse": a main camera crossfading from a previous one, with a radial blur, an atmosphere viewer and the
// camera effects, flying through two atmosphere volumes; a directional light. "draws" prints what the last frame drew.
using System;
using Eclipse;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Builds the Eclipse scene at load time from the services, shader provider, two animated
	/// cameras, camera effects, two atmosphere volumes and a lit sun. Clip makes a clip with only a
	/// name and a length, and its callers add any curves. Volume places one atmosphere volume with
	/// a trigger sphere at a depth along z. Field sets private serialized fields by reflection,
	/// which is how the vignette and the light get their shaders and cookie.
	/// </summary>
	static void RegisterEclipse()
	{
		// Verbs is shared by every scene and RegisterAll runs each Register method before loading,
		// so "draws" can be typed whichever scene is loaded.
		Verbs["draws"] = a => Console.WriteLine("draws: " + string.Join("; ", Host.Draws));
		Host.RegisterScene("Eclipse", () =>
		{
			GameObject services = new GameObject("Services");
			// ChosenQualityLevel sits on the same object as ServiceProvider because the provider
			// hands out the level from its own game object.
			services.AddComponent<ServiceProvider>();
			services.AddComponent<ChosenQualityLevel>().Level = QualityLevel.High;
			new GameObject("Shaders").AddComponent<ShaderProvider>();

			GameObject previous = new GameObject("Previous");
			previous.transform.position = new Vector3(0, 5, -10);
			previous.AddComponent<Camera>();
			previous.AddComponent<Animation>().clip = Clip("PreviousIdle", 4);

			GameObject main = new GameObject("Main");
			main.AddComponent<Camera>();
			main.AddComponent<Animation>().clip = Clip("MainIdle", 4);
			Crossfader fader = main.AddComponent<Crossfader>();
			fader.PreviousCamera = previous.GetComponent<Camera>();
			fader.CurrentCameraTransitionClip = Clip("FadeIn", 1.5f);
			// The curve moves Crossfader.Alpha from 0 to 1 in a straight line over the same 1.5 s
			// as the clip, so Alpha is 0.5 at 0.75 s; the FadeOut clip gets no curve.
			fader.CurrentCameraTransitionClip.SetCurve("", typeof(Crossfader), "Alpha", AnimationCurve.Linear(0, 0, 1.5f, 1));
			fader.PreviousCameraTransitionClip = Clip("FadeOut", 1.5f);
			// Both cameras render at half resolution during the crossfade.
			fader.CurrentCameraResolution = fader.PreviousCameraResolution = 0.5f;
			fader.RunOnlyOnce = true;
			main.AddComponent<EclipseRadialBlur>();
			main.AddComponent<EclipseAtmosphereViewer>();
			foreach (Type effect in new[] { typeof(EclipseAmbientObscurance), typeof(EclipseAntialiasing), typeof(EclipseBloom),
				typeof(EclipseChromaticAberration), typeof(EclipseDepthOfField), typeof(EclipseFisheye), typeof(EclipseNoiseAndScratches), typeof(EclipseVignette) })
				main.AddComponent(effect);
			EclipseVignette vignette = main.GetComponent<EclipseVignette>();
			// These shaders are private fields, so they are set by name, and each is looked up
			// with Shader.Find.
			Field(vignette, "_vignetteShader", Shader.Find("Hidden/EclipseVignetting"));
			Field(vignette, "_separableBlurShader", Shader.Find("Hidden/EclipseSeparableBlur"));
			Field(vignette, "_chromaticAberrationShader", Shader.Find("Hidden/EclipseChromaticAberration"));
			main.AddComponent<SphereCollider>();
			// The camera starts at the origin and moves 4 units a second along +z, which carries
			// it into both volume triggers.
			main.AddComponent<Rigidbody>().velocity = new Vector3(0, 0, 4);

			// With a trigger radius of 3, Dusk covers z 7 to 13 and Fog covers z 11 to 17. At 4
			// units a second the camera reaches z 7 after 1.75 s and z 11 after 2.75 s, and from z
			// 11 to 13 it is inside both.
			Volume("Dusk", 10);
			Volume("Fog", 14);

			GameObject sun = new GameObject("Sun");
			sun.transform.position = new Vector3(0, 10, 20);
			sun.transform.rotation = Quaternion.Euler(50, -30, 0);
			EclipseDirectionalLight light = sun.AddComponent<EclipseDirectionalLight>();
			Texture2D cookie = new Texture2D(64, 64);
			cookie.name = "Clouds";
			Field(light, "_cookie", cookie);
		});
	}

	static AnimationClip Clip(string name, float length)
	{
		return new AnimationClip { name = name, length = length };
	}

	static void Volume(string name, float z)
	{
		GameObject volume = new GameObject(name);
		volume.transform.position = new Vector3(0, 0, z);
		// The texture is given the volume's name so that printed output shows which volume's
		// atmosphere is in use.
		Texture2D atmosphere = new Texture2D(1024, 32);
		atmosphere.name = name;
		EclipseAtmosphereVolume v = volume.AddComponent<EclipseAtmosphereVolume>();
		v.Atmosphere = atmosphere;
		v.InterpolationDelay = 0.5f;
		SphereCollider trigger = volume.AddComponent<SphereCollider>();
		trigger.isTrigger = true;
		trigger.radius = 3;
	}

	// A serialized private field, set as the scene file would.
	static void Field(object target, string name, object value)
	{
		// GetField with these flags searches only the target's runtime type for the field, so a
		// private field declared on a base class is not found.
		target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
	}
}

/*
 * Exercises the Eclipse scene's camera plumbing on its Main and Previous cameras: the crossfade
 * from Previous to Main, the per-event forwarders, the shader cache, the atmosphere blend, the
 * radial blur and the directional light. Load sets up the scene and caches both game objects and
 * cameras, so tests can start, stop and inspect transitions. Timings are checked by running the
 * host for set seconds, then reading which cameras drew and at what size, which blend alpha was
 * sent and which errors or warnings were logged.
 */
using System.Linq;
using System.Reflection;
using Eclipse;
using UnityEngine;
using Xunit;

public class EclipseTests : EngineTest
{
	GameObject main, previous;
	Camera mainCam, prevCam;

	void Load()
	{
		Application.LoadLevel("Eclipse");
		main = GameObject.Find("Main");
		previous = GameObject.Find("Previous");
		mainCam = main.GetComponent<Camera>();
		prevCam = previous.GetComponent<Camera>();
	}

	/// <summary>
	/// Host.Draws holds the latest frame's records, as the per-frame counts below show. Draws
	/// counts how often a prefix ran in that frame, and Draw returns the last match or null.
	/// </summary>
	static int Draws(string prefix) { return Host.Draws.Count(d => d.StartsWith(prefix)); }
	static string Draw(string prefix) { return Host.Draws.LastOrDefault(d => d.StartsWith(prefix)); }

	[Fact]
	public void CrossfadeTakesTurnsBelowCinematicThenEndsOnThisCamera()
	{
		Load();
		Assert.Equal("FadeIn", mainCam.animation.clip.name);
		Assert.Equal("FadeOut", prevCam.animation.clip.name);
		// Below cinematic quality the two cameras take turns. The first frame renders only Main at
		// half size, 512x384, the next renders only Previous, and the blend runs on that second
		// frame.
		Host.Frame();
		Assert.Equal(new[] { "camera Main 512x384" }, Host.Draws.Where(d => d.StartsWith("camera")));
		Assert.Equal(0, Draws("Lorrorio/Eclipse/Transition/Crossfade"));
		Host.Frame();
		Assert.Equal(new[] { "camera Previous 512x384" }, Host.Draws.Where(d => d.StartsWith("camera")));
		Assert.Equal(1, Draws("Lorrorio/Eclipse/Transition/Crossfade"));
		// At 1.44 seconds the transition is still running; by 1.5 it has ended. The crossfader has
		// then removed itself, Previous is off, and both cameras have switched to their idle
		// clips.
		Host.Run(1.44f);
		Assert.True(main.GetComponent<Crossfader>().TransitionIsStarted);
		Host.Run(0.06f);
		Assert.Null(main.GetComponent<Crossfader>());
		Assert.False(prevCam.enabled);
		Assert.True(mainCam.enabled);
		Assert.Equal("MainIdle", mainCam.animation.clip.name);
		Assert.Equal("PreviousIdle", prevCam.animation.clip.name);
		// After the transition Main renders alone at full size.
		Host.Frame();
		Assert.Equal(new[] { "camera Main 1024x768" }, Host.Draws.Where(d => d.StartsWith("camera")));
	}

	[Fact]
	public void CrossfadeAlphaRisesFromZeroTowardOneAlongItsTransitionClip()
	{
		Load();
		// The blend alpha rises by 0.48 over each 0.72 seconds, two thirds per second, so it nears
		// 1 as the 1.5-second transition ends. The trailing space stops a longer value such as
		// 0.4931 from passing.
		Host.Run(0.04f);
		Assert.Contains("_NextAlpha=0.013 ", Draw("Lorrorio/Eclipse/Transition/Crossfade"));
		Host.Run(0.72f);
		Assert.Contains("_NextAlpha=0.493 ", Draw("Lorrorio/Eclipse/Transition/Crossfade"));
		Host.Run(0.72f);
		Assert.Contains("_NextAlpha=0.973 ", Draw("Lorrorio/Eclipse/Transition/Crossfade"));
	}

	[Fact]
	public void CrossfadeAtCinematicRendersBothCamerasEveryFrameAndBlendsOnce()
	{
		Load();
		// At cinematic quality both cameras render at full size on every frame, Previous first,
		// and the blend runs once per frame.
		GameObject.Find("Services").GetComponent<ChosenQualityLevel>().Level = QualityLevel.Cinematic;
		mainCam.enabled = true;
		for (int i = 0; i < 2; i++)
		{
			Host.Frame();
			Assert.Equal(new[] { "camera Previous 1024x768", "camera Main 1024x768" }, Host.Draws.Where(d => d.StartsWith("camera")));
			Assert.Equal(1, Draws("Lorrorio/Eclipse/Transition/Crossfade"));
		}
	}

	[Fact]
	public void CrossfadeFailsWithItsErrorAndChangesNothing()
	{
		Load();
		Host.Run(1.6f);
		// Adding the component starts it at once. With no previous camera set, it logs the first
		// error immediately.
		Crossfader fader = main.AddComponent<Crossfader>();
		Assert.True(Logged("Error: Transition failed: the Previous Camera is not set."));
		fader.StartAutomatically = false;
		fader.PreviousCamera = prevCam;
		fader.CurrentCameraTransitionClip = new AnimationClip { name = "Other" };
		// Each following start is made to fail for one reason at a time: the previous camera's
		// object inactive, the component disabled, its own object inactive, and a new object with
		// no camera.
		previous.SetActive(false);
		fader.StartTransition();
		Assert.True(Logged("Error: Transition failed: the Game Object of Previous Camera is disabled."));
		previous.SetActive(true);
		fader.enabled = false;
		fader.StartTransition();
		Assert.True(Logged("Error: Transition failed: the Transition is disabled."));
		fader.enabled = true;
		main.SetActive(false);
		fader.StartTransition();
		Assert.True(Logged("Error: Transition failed: the Game Object is disabled."));
		main.SetActive(true);
		new GameObject("Bare").AddComponent<Crossfader>();
		Assert.True(Logged("Error: Transition failed: the Game Object has no camera."));
		// None of the failures starts a transition, swaps Main's clip or turns Previous back on.
		Assert.False(fader.TransitionIsStarted);
		Assert.Equal("MainIdle", mainCam.animation.clip.name);
		Assert.False(prevCam.enabled);
	}

	[Fact]
	public void CrossfadeWithoutClipLastsTwoSecondsAndASecondOneStopsTheFirst()
	{
		Load();
		Host.Run(1.6f);
		Object.DestroyImmediate(mainCam.animation);
		// Main's animation is destroyed first, so the transition runs without a clip and lasts two
		// seconds. It is still running at 1.9 seconds and has ended by 2.02.
		Crossfader first = main.AddComponent<Crossfader>();
		first.PreviousCamera = prevCam;
		first.StartTransition();
		Host.Run(1.9f);
		Assert.True(first.TransitionIsStarted);
		Host.Run(0.12f);
		Assert.False(first.TransitionIsStarted);

		// Restarts the first transition, then starts a second crossfader on the same object. The
		// second logs a warning and stops the first, leaving only itself running.
		first.StartTransition();
		Crossfader second = main.AddComponent<Crossfader>();
		second.StartAutomatically = false;
		second.enabled = false;
		second.PreviousCamera = prevCam;
		second.enabled = true;
		second.StartTransition();
		Assert.True(Logged("Warning: Another transition was already active on the Game Object: stopping it."));
		Assert.False(first.TransitionIsStarted);
		Assert.True(second.TransitionIsStarted);
	}

	[Fact]
	public void ForwardersPassTheCameraEventsOnAndRemoveThemselvesOnceEmpty()
	{
		Load();
		Host.Run(1.6f);
		int culls = 0, renders = 0, images = 0;
		// The image handler blits source to destination itself, so the picture still reaches its
		// target.
		OnRenderImageForwarder.OnRenderImageDelegate image = (s, a) => { images++; Graphics.Blit(a.Source, a.Destination); };
		OnRenderImageForwarder.Subscribe(main, image);
		OnPreRenderForwarder.Subscribe(main, (s, a) => renders++);
		// The cull handler removes the image handler on the second cull, which comes before that
		// frame's image event. So images ends at 1 while culls and renders reach 2.
		OnPreCullForwarder.Subscribe(main, (s, a) => { if (++culls == 2) OnRenderImageForwarder.Unsubscribe(main, image); });
		int later = 0;
		OnRenderImageForwarder.OnRenderImageDelegate laterImage = (s, a) => later++;
		OnPreRenderForwarder.OnPreRenderDelegate laterRender = (s, a) => later++;
		OnPreCullForwarder.OnPreCullDelegate laterCull = (s, a) => later++;
		// Handlers added and then removed before any frame never run, which keeps later at 0.
		OnRenderImageForwarder.Subscribe(main, laterImage);
		OnPreRenderForwarder.Subscribe(main, laterRender);
		OnPreCullForwarder.Subscribe(main, laterCull);
		OnRenderImageForwarder.Unsubscribe(main, laterImage);
		OnPreRenderForwarder.Unsubscribe(main, laterRender);
		OnPreCullForwarder.Unsubscribe(main, laterCull);
		Host.Frame();
		Host.Frame();
		Assert.Equal(new[] { 2, 2, 1, 0 }, new[] { culls, renders, images, later });
		// With no image handler left, the frame's last draw is still a plain copy of the image.
		Assert.Equal("copy", Host.Draws.Last());
		Host.Frame();
		// One frame later the image forwarder, which has no handlers, has removed itself. The cull
		// forwarder still holds a handler and stays.
		Assert.Null(main.GetComponent<OnRenderImageForwarder>());
		Assert.NotNull(main.GetComponent<OnPreCullForwarder>());
	}

	[Fact]
	public void ShaderProviderCachesFoundAndMissingShadersUntilCleared()
	{
		ShaderProvider provider = ShaderProvider.Instance;
		// Shaders are looked up by Hidden/Eclipse followed by the enum member, and a found shader
		// comes back as the same object on later calls.
		Shader blur = provider[EclipseShader.RadialBlur];
		Assert.Equal("Hidden/EclipseRadialBlur", blur.name);
		Assert.Same(blur, provider[EclipseShader.RadialBlur]);
		// An unknown member returns null and logs its error once. The second lookup is answered
		// from the cache without another log.
		Assert.Null(provider[(EclipseShader)99]);
		Assert.Null(provider[(EclipseShader)99]);
		Assert.Single(Host.Logs, l => l == "Error: Couldn't find shader 'Hidden/Eclipse99'.");
		// Clearing the cache makes the next lookup search again, and it logs again.
		provider.ClearDatabase();
		Assert.Null(provider[(EclipseShader)99]);
		Assert.Equal(2, Host.Logs.Count(l => l == "Error: Couldn't find shader 'Hidden/Eclipse99'."));
	}

	[Fact]
	public void AtmosphereBlendsToTheLastVolumeEnteredAndBackToTheDefault()
	{
		Load();
		// Reads one texel of the default atmosphere texture the viewer builds.
		Color pixel = main.GetComponent<EclipseAtmosphereViewer>().DefaultAtmosphere.GetPixel(101, 2);
		Assert.Equal(new Color(5 / 31f, 2 / 31f, 3 / 31f), pixel);
		// At 1.7 seconds the blend is heading toward the Dusk volume's texture but has not reached
		// it. Half a second later it is fully at Dusk.
		Host.Run(1.7f);
		Assert.Contains("_NextTex=Dusk", Draw("Hidden/EclipseCrossfade"));
		Assert.DoesNotContain("_NextAlpha=1 ", Draw("Hidden/EclipseCrossfade"));
		Host.Run(0.5f);
		Assert.Equal("Hidden/EclipseCrossfade _NextAlpha=1 _NextTex=Dusk", Draw("Hidden/EclipseCrossfade"));
		// At 3.5 seconds it blends toward Fog. By 5 seconds it is fully back at the default
		// texture, which is shown by its 1024x32 size.
		Host.Run(1.3f);
		Assert.Contains("_NextTex=Fog", Draw("Hidden/EclipseCrossfade"));
		Host.Run(1.5f);
		Assert.Equal("Hidden/EclipseCrossfade _NextAlpha=1 _NextTex=1024x32", Draw("Hidden/EclipseCrossfade"));
	}

	[Fact]
	public void RadialBlurBlitsOncePerPass()
	{
		Load();
		Host.Run(1.6f);
		// The scene's blur runs four passes by default, with one draw per pass.
		Assert.Equal(4, Draws("Hidden/EclipseRadialBlur"));
		main.GetComponent<EclipseRadialBlur>().Passes = 1;
		Host.Frame();
		Assert.Equal(1, Draws("Hidden/EclipseRadialBlur"));
	}

	[Fact]
	public void RadialBlurClampsItsSettingsAndPassesTheImageThroughWithoutMaterial()
	{
		Load();
		Host.Run(1.6f);
		EclipseRadialBlur blur = main.GetComponent<EclipseRadialBlur>();
		// Passes 20 is clamped to 10, intensity 2 to 1 and strength -1 to 0, so ten draws carry
		// the clamped values.
		blur.Passes = 20;
		blur.Intensity = 2;
		blur.BlurStrength = -1;
		Host.Frame();
		Assert.Equal(10, Draws("Hidden/EclipseRadialBlur _BlurStrength=0 _Intensity=1"));
		// Clearing the private material by reflection makes the effect skip its passes and copy
		// the image through, which shows up as the frame's third draw.
		typeof(EclipseRadialBlur).GetField("_material", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(blur, null);
		Host.Frame();
		Assert.Equal(0, Draws("Hidden/EclipseRadialBlur"));
		Assert.Equal("copy", Host.Draws[2]);
	}

	[Fact]
	public void DirectionalLightSetsItsLightAndDrawsEightGizmoLines()
	{
		Load();
		GameObject sun = GameObject.Find("Sun");
		Light light = sun.GetComponent<Light>();
		Assert.Equal(LightType.Directional, light.type);
		Assert.Equal("Clouds", light.cookie.name);
		sun.GetComponent<EclipseDirectionalLight>().CookieSize = 12.7f;
		// A cookie size of 12.7 reaches the light as 12.
		Assert.Equal(12f, light.cookieSize);
		Host.Frame();
		// Calling the gizmo method by message makes it draw eight lines, and each one is recorded
		// in the log.
		sun.SendMessage("OnDrawGizmosSelected");
		Assert.Equal(8, Host.Logs.Count(l => l.StartsWith("[gizmo] line")));
	}
}

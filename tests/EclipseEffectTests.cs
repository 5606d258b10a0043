/*
 * Loads the Eclipse scene, lets it run past its opening crossfade, then drives one image effect on
 * the Main camera per test through its public properties and checks the shader draw recorded on
 * the next frame. As the expected strings show, each draw record is the shader name followed by
 * its properties in name order, with textures given by name, by size or as none. The tests cover
 * which values presets set, which setters clamp and which pass values through, how many blits a
 * setting causes, and that an effect lacking its shader disables itself.
 */
using System.Linq;
using Eclipse;
using UnityEngine;
using Xunit;

public class EclipseEffectTests : EngineTest
{
	GameObject main;

	/// <summary>
	/// Returns the effect of type T on Main after 1.6 seconds of play. That is past the crossfade
	/// EclipseTests times ending by 1.5 seconds, so the effects are rendering on Main. main is kept
	/// for tests that reach other components.
	/// </summary>
	T Start<T>() where T : Component
	{
		Application.LoadLevel("Eclipse");
		main = GameObject.Find("Main");
		Host.Run(1.6f);
		return main.GetComponent<T>();
	}

	/// <summary>
	/// Gives the last recorded draw of the named shader, or null when it drew nothing. The trailing
	/// space stops the name matching a longer shader name that begins with it.
	/// </summary>
	static string Draw(string shader) { return Host.Draws.LastOrDefault(d => d.StartsWith("Hidden/Eclipse" + shader + " ")); }

	[Fact]
	public void AmbientObscurancePresetsAndClampsReachItsMaterial()
	{
		EclipseAmbientObscurance ao = Start<EclipseAmbientObscurance>();
		Assert.Equal("Hidden/EclipseScreenSpaceAmbientObscurance", ao.aoShader.name);
		ao.Quality = EclipseAmbientObscurance.QualityPreset.Low;
		// Each preset sets the pair of blur iterations and downsample, so reading the fields right
		// after the setter shows the preset's values.
		Assert.Equal(new[] { 0, 1 }, new[] { ao.blurIterations, ao.downsample });
		ao.Quality = EclipseAmbientObscurance.QualityPreset.Medium;
		Assert.Equal(new[] { 1, 0 }, new[] { ao.blurIterations, ao.downsample });
		ao.Quality = EclipseAmbientObscurance.QualityPreset.High;
		Assert.Equal(new[] { 3, 0 }, new[] { ao.blurIterations, ao.downsample });
		Assert.Equal(EclipseAmbientObscurance.QualityPreset.High, ao.Quality);
		// Changing either preset-controlled value by hand makes Quality read Custom, even though
		// only one of the pair moved.
		ao.Downsample = 1;
		Assert.Equal(EclipseAmbientObscurance.QualityPreset.Custom, ao.Quality);
		ao.Quality = EclipseAmbientObscurance.QualityPreset.High;
		ao.BlurIterations = 0;
		Assert.Equal(EclipseAmbientObscurance.QualityPreset.Custom, ao.Quality);
		// Out-of-range values are clamped on the way to the material: intensity 5 arrives as 3,
		// radius 0 as 0.1 and blur filter distance -1 as 0. The AO texture stays 1024x768 because
		// the High preset left downsample at 0.
		ao.Intensity = 5;
		ao.Radius = 0;
		ao.BlurFilterDistance = -1;
		Host.Frame();
		Assert.Equal("Hidden/EclipseScreenSpaceAmbientObscurance _AOTex=1024x768 _BlurFilterDistance=0 _BlurIterations=0 _Downsample=0 _Intensity=3 _Radius=0.1 _Rand=none",
			Draw("ScreenSpaceAmbientObscurance"));
	}

	[Fact]
	public void AmbientObscuranceDownsamplesAndBlursItsTargetAsItsPresetSays()
	{
		EclipseAmbientObscurance ao = Start<EclipseAmbientObscurance>();
		ao.Quality = EclipseAmbientObscurance.QualityPreset.Low;
		Host.Frame();
		// The number of AO shader draws is two plus the blur iterations. Low gives 2 draws at half
		// size, 512x384, and High gives 5 at the full 1024x768.
		Assert.Equal(2, Host.Draws.Count(d => d.StartsWith("Hidden/EclipseScreenSpaceAmbientObscurance _AOTex=512x384 ")));
		ao.Quality = EclipseAmbientObscurance.QualityPreset.High;
		Host.Frame();
		Assert.Equal(5, Host.Draws.Count(d => d.StartsWith("Hidden/EclipseScreenSpaceAmbientObscurance _AOTex=1024x768 ")));
	}

	[Fact]
	public void AntialiasingEdgeSettingsReachItUnclamped()
	{
		EclipseAntialiasing aa = Start<EclipseAntialiasing>();
		Assert.Equal("Hidden/EclipseFXAA3Console", aa.shaderFXAAIII.name);
		// Unlike the clamped effects, these edge settings reach the shader exactly as set, even -1
		// and 100.
		aa.EdgeMinThreshold = -1;
		aa.EdgeThreshold = 9;
		aa.EdgeSharpness = 100;
		Host.Frame();
		Assert.Equal("Hidden/EclipseFXAA3Console _EdgeSharpness=100 _EdgeThreshold=9 _EdgeThresholdMin=-1", Draw("FXAA3Console"));
	}

	[Fact]
	public void BloomClampsAllButItsIntensity()
	{
		EclipseBloom bloom = Start<EclipseBloom>();
		Assert.Equal("Hidden/EclipseLensFlareCreate", bloom.lensFlareShader.name);
		// Intensity 10 passes through, but threshold -1 becomes -0.05, blur iterations 9 become 4
		// and sample distance 0 becomes 0.1. The clamped iteration count also sets the number of
		// blur-and-flare draws, 4 here.
		bloom.Intensity = 10;
		bloom.Threshold = -1;
		bloom.BlurIterations = 9;
		bloom.SampleDistance = 0;
		Host.Frame();
		Assert.Equal(new[] { 10, -0.05f, 4, 0.1f }, new[] { bloom.bloomIntensity, bloom.bloomThreshhold, bloom.bloomBlurIterations, bloom.sepBlurSpread });
		Assert.Equal("Hidden/EclipseBrightPassFilter _Threshhold=-0.05", Draw("BrightPassFilter"));
		Assert.Equal(4, Host.Draws.Count(d => d == "Hidden/EclipseBlurAndFlares _Spread=0.1"));
		Assert.StartsWith("Hidden/EclipseBlendForBloom _ColorBuffer=1024x768 _Intensity=10", Draw("BlendForBloom"));
	}

	[Fact]
	public void ChromaticAberrationAppliesOnlyTheAberration()
	{
		EclipseChromaticAberration aberration = Start<EclipseChromaticAberration>();
		Assert.Equal("Hidden/EclipseChromaticAberration", aberration.chromAberrationShader.name);
		Assert.Equal(new[] { 0f, 0f, 0f, 0.2f }, new[] { aberration.intensity, aberration.blur, aberration.blurDistance, aberration.chromaticAberration });
		// The Intensity setter feeds the aberration value, which reaches the shader as 0.7. The
		// vignetting pass still runs, with blur and intensity at 0.
		aberration.Intensity = 0.7f;
		Host.Frame();
		Assert.Contains("Hidden/EclipseChromaticAberration _ChromaticAberration=0.7", Host.Draws);
		Assert.Contains("Hidden/EclipseVignetting _Blur=0 _Intensity=0 _VignetteTex=1024x768", Host.Draws);
	}

	[Fact]
	public void DepthOfFieldFocusFollowsTheLensAndBlursBothPlanes()
	{
		EclipseDepthOfField dof = Start<EclipseDepthOfField>();
		Assert.Equal("Hidden/EclipseDepthOfFieldBokeh", dof.bokehShader.name);
		Assert.Equal(Dof34QualitySetting.BackgroundAndForeground, dof.quality);
		// Focal point and size come from the optical system on Main rather than from settings on
		// the effect. At this quality both the background and the foreground blur passes run.
		Assert.Equal(10.605f, dof.focalPoint, 0.01f);
		Assert.Equal(5.065f, dof.focalSize, 0.01f);
		Assert.Contains("Hidden/EclipseDepthOfFieldBlur _Foreground=0", Host.Draws);
		Assert.Contains("Hidden/EclipseDepthOfFieldBlur _Foreground=1", Host.Draws);
		Assert.Equal("Hidden/EclipseDepthOfField _FocalPoint=10.605 _FocalSize=5.065 _TapLowBackground=1024x768 _TapLowForeground=1024x768", Draw("DepthOfField"));
		main.GetComponent<EclipseOpticalSystem>().FocusDistance = 50;
		Host.Frame();
		Assert.True(dof.focalPoint > 0);
		// With the optical system destroyed, the next frame leaves the focal size at
		// float.MaxValue instead of a lens-derived value.
		Object.DestroyImmediate(main.GetComponent<EclipseOpticalSystem>());
		Host.Frame();
		Assert.Equal(float.MaxValue, dof.focalSize);
	}

	[Fact]
	public void FisheyeStrengthSetsBothAxes()
	{
		EclipseFisheye fisheye = Start<EclipseFisheye>();
		Assert.Equal("Hidden/EclipseFisheyeShader", fisheye.fishEyeShader.name);
		// Strength writes both axes, and the later StrengthY changes only Y, so the draw carries
		// 0.3 and 1.
		fisheye.Strength = 0.3f;
		Assert.Equal(new[] { 0.3f, 0.3f }, new[] { fisheye.strengthX, fisheye.strengthY });
		fisheye.StrengthY = 1;
		Host.Frame();
		Assert.Equal("Hidden/EclipseFisheyeShader _StrengthX=0.3 _StrengthY=1", Draw("FisheyeShader"));
	}

	[Fact]
	public void NoiseAndScratchesClampsEachSettingAndHoldsBothShaders()
	{
		EclipseNoiseAndScratches noise = Start<EclipseNoiseAndScratches>();
		Assert.Equal(new[] { "Hidden/EclipseNoiseShaderRGB", "Hidden/EclipseNoiseShaderYUV" }, new[] { noise.shaderRGB.name, noise.shaderYUV.name });
		// Every setting is pushed out of range. The minimums end at 0, the maximums at 5, grain
		// size at 0.1, scratch rate at 30 and jitter at 1.
		noise.GrainIntensityMin = -1;
		noise.GrainIntensityMax = 9;
		noise.GrainSize = 0;
		noise.ScratchIntensityMin = -1;
		noise.ScratchIntensityMax = 9;
		noise.ScratchFPS = 99;
		noise.ScratchJitter = 2;
		noise.GrainTexture = new Texture2D(8, 8) { name = "Grain" };
		// With Monochrome off, the YUV shader is the one drawn and the RGB shader draws nothing
		// this frame. The grain texture appears by its name and the unset scratch texture as none.
		noise.Monochrome = false;
		Host.Frame();
		Assert.Equal("Hidden/EclipseNoiseShaderYUV _GrainIntensityMax=5 _GrainIntensityMin=0 _GrainSize=0.1 _GrainTex=Grain _ScratchFPS=30 _ScratchIntensityMax=5 _ScratchIntensityMin=0 _ScratchJitter=1 _ScratchTex=none",
			Draw("NoiseShaderYUV"));
		Assert.Null(Draw("NoiseShaderRGB"));
	}

	[Fact]
	public void VignetteRendersWithItsThreeShadersAndNoAberration()
	{
		EclipseVignette vignette = Start<EclipseVignette>();
		Assert.Equal(new[] { "Hidden/EclipseVignetting", "Hidden/EclipseSeparableBlur", "Hidden/EclipseChromaticAberration" },
			new[] { vignette.vignetteShader.name, vignette.separableBlurShader.name, vignette.chromAberrationShader.name });
		vignette.Intensity = 0.5f;
		vignette.BlurredCorners = 0.8f;
		vignette.BlurDistance = 1.5f;
		Host.Frame();
		// Takes the frame's last three draws: the separable blur, an aberration pass at 0, then
		// the vignetting pass carrying the blur and intensity set above. The set blur distance of
		// 1.5 shows up as the spread, with the distance read as 2.5.
		string[] last = Host.Draws.Skip(Host.Draws.Count - 3).ToArray();
		Assert.Equal(new[] { "Hidden/EclipseSeparableBlur _BlurDistance=2.5 _BlurSpread=1.5", "Hidden/EclipseChromaticAberration _ChromaticAberration=0",
			"Hidden/EclipseVignetting _Blur=0.8 _Intensity=0.5 _VignetteTex=1024x768" }, last);
	}

	[Fact]
	public void AnEffectWithoutItsShaderTurnsItselfOffAndPassesTheImageOn()
	{
		// Adds a fisheye effect with no shader assigned beside the scene's camera. On its first
		// frame it turns itself off, and only one fisheye draw is recorded, so the bare effect
		// adds none.
		ConvertedFisheye bare = Start<Camera>().gameObject.AddComponent<ConvertedFisheye>();
		Host.Frame();
		Assert.False(bare.enabled);
		Assert.Single(Host.Draws, d => d.StartsWith("Hidden/EclipseFisheyeShader"));
	}
}

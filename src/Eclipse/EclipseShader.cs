namespace Eclipse
{
	/// <summary>
	/// The Eclipse shaders, found by the ShaderProvider as "Hidden/Eclipse" + the value's name.
	/// </summary>
	public enum EclipseShader
	{
		Crossfade,
		ToneMapping,
		RadialBlur,
		ScreenSpaceAmbientObscurance,
		FXAA3Console,
		LensFlareCreate,
		BlendForBloom,
		BlurAndFlares,
		BrightPassFilter,
		Vignetting,
		SeparableBlur,
		ChromaticAberration,
		DepthOfFieldBlur,
		DepthOfField,
		DepthOfFieldBokeh,
		FisheyeShader,
		NoiseShaderRGB,
		NoiseShaderYUV
	}
}

/*
 * Start turns the effect off unless all three shaders exist. The check stops at the first missing
 * shader, so the later materials are not made. Apply checks again and then filters the bright
 * parts into a full-size temporary target, blurs it in place with the spread, blends it over the
 * source and releases the target.
 */
using UnityEngine;

namespace Eclipse
{
	/// <summary>
	/// Bloom: the bright parts pass the threshold, are blurred once per iteration and blended over the image.
	/// </summary>
	public class ConvertedBloom : CameraEffectBase
	{
		public Shader lensFlareShader;
		public Shader screenBlendShader;
		public Shader blurAndFlaresShader;
		public Shader brightPassFilterShader;
		public float bloomIntensity = 0.5f;
		public float bloomThreshhold = 0.5f;
		public int bloomBlurIterations = 2;
		public float sepBlurSpread = 2.5f;

		Material _screenBlend;
		Material _blurAndFlares;
		Material _brightPassFilter;

		protected virtual void Start()
		{
			if (!CheckShaderAndCreateMaterial(ref screenBlendShader, null, ref _screenBlend)
				|| !CheckShaderAndCreateMaterial(ref blurAndFlaresShader, null, ref _blurAndFlares)
				|| !CheckShaderAndCreateMaterial(ref brightPassFilterShader, null, ref _brightPassFilter))
				enabled = false;
		}

		public override bool Apply(RenderTexture source, RenderTexture destination)
		{
			if (!CheckShaderAndCreateMaterial(ref screenBlendShader, null, ref _screenBlend)
				|| !CheckShaderAndCreateMaterial(ref blurAndFlaresShader, null, ref _blurAndFlares)
				|| !CheckShaderAndCreateMaterial(ref brightPassFilterShader, null, ref _brightPassFilter))
				return false;
			var bright = RenderTexture.GetTemporary(source.width, source.height);
			// The bright-pass material gets the threshold under "_Threshhold", with that spelling.
			_brightPassFilter.SetFloat("_Threshhold", bloomThreshhold);
			Graphics.Blit(source, bright, _brightPassFilter);
			_blurAndFlares.SetFloat("_Spread", sepBlurSpread);
			// With the default of 2, the blur runs twice in place on the same temporary target.
			for (int i = 0; i < bloomBlurIterations; i++)
				Graphics.Blit(bright, bright, _blurAndFlares);
			_screenBlend.SetFloat("_Intensity", bloomIntensity);
			// The blend material reads the blurred bright image as _ColorBuffer while drawing the
			// source to the destination.
			_screenBlend.SetTexture("_ColorBuffer", bright);
			Graphics.Blit(source, destination, _screenBlend);
			RenderTexture.ReleaseTemporary(bright);
			return true;
		}
	}
}

/*
 * Draws vignetting with blurred corners and chromatic aberration as a CameraEffectBase. Apply
 * blurs the source into one temporary texture and aberrates the source into another, each pass
 * reading straight from the source. It then draws the aberrated image to the destination through
 * the vignette material, which gets the blurred image as _VignetteTex along with intensity and
 * blur. Both temporaries are released before Apply returns true.
 */
using UnityEngine;

namespace Eclipse
{
	/// <summary>
	/// Vignetting with blurred corners and chromatic aberration: the image is blurred and aberrated, then
	/// vignetted with the blurred image in its corners.
	/// </summary>
	public class ConvertedVignetting : CameraEffectBase
	{
		public Shader vignetteShader;
		public Shader separableBlurShader;
		public Shader chromAberrationShader;
		public float intensity = 0.375f;
		public float chromaticAberration = 0.2f;
		/// <summary>
		/// blur has no initializer, so it starts at 0 until set.
		/// </summary>
		public float blur;
		public float blurSpread = 0.75f;
		public float blurDistance = 2.5f;

		Material _vignette;
		Material _separableBlur;
		Material _chromAberration;

		protected virtual void Start()
		{
			// All three shaders must pass for the component to stay enabled; Apply repeats the
			// same checks on each call and returns false on a failure.
			if (!CheckShaderAndCreateMaterial(ref vignetteShader, null, ref _vignette)
				|| !CheckShaderAndCreateMaterial(ref separableBlurShader, null, ref _separableBlur)
				|| !CheckShaderAndCreateMaterial(ref chromAberrationShader, null, ref _chromAberration))
				enabled = false;
		}

		public override bool Apply(RenderTexture source, RenderTexture destination)
		{
			if (!CheckShaderAndCreateMaterial(ref vignetteShader, null, ref _vignette)
				|| !CheckShaderAndCreateMaterial(ref separableBlurShader, null, ref _separableBlur)
				|| !CheckShaderAndCreateMaterial(ref chromAberrationShader, null, ref _chromAberration))
				return false;
			var blurred = RenderTexture.GetTemporary(source.width, source.height);
			var aberrated = RenderTexture.GetTemporary(source.width, source.height);
			_separableBlur.SetFloat("_BlurSpread", blurSpread);
			_separableBlur.SetFloat("_BlurDistance", blurDistance);
			Graphics.Blit(source, blurred, _separableBlur);
			_chromAberration.SetFloat("_ChromaticAberration", chromaticAberration);
			Graphics.Blit(source, aberrated, _chromAberration);
			_vignette.SetFloat("_Intensity", intensity);
			_vignette.SetFloat("_Blur", blur);
			_vignette.SetTexture("_VignetteTex", blurred);
			Graphics.Blit(aberrated, destination, _vignette);
			RenderTexture.ReleaseTemporary(blurred);
			RenderTexture.ReleaseTemporary(aberrated);
			return true;
		}
	}
}

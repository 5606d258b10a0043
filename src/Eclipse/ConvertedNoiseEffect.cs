/*
 * Adds film grain and scratches as a CameraEffectBase. Both the RGB and the YUV material must pass
 * their shader check, in Start for the component to stay enabled and in Apply for anything to be
 * drawn. Apply then picks one material, copies every grain and scratch setting and both textures
 * onto it, and draws the source to the destination in one pass.
 */
using UnityEngine;

namespace Eclipse
{
	/// <summary>
	/// Film grain and scratches, drawn in one pass: through the RGB shader when monochrome, else the YUV one.
	/// </summary>
	public class ConvertedNoiseEffect : CameraEffectBase
	{
		public Shader shaderRGB;
		public Shader shaderYUV;
		public bool monochrome = true;
		public float grainIntensityMin = 0.1f;
		public float grainIntensityMax = 0.2f;
		public float grainSize = 2f;
		public float scratchIntensityMin = 0.05f;
		public float scratchIntensityMax = 0.25f;
		public float scratchFPS = 10f;
		public float scratchJitter = 0.01f;
		public Texture grainTexture;
		public Texture scratchTexture;

		Material _materialRGB;
		Material _materialYUV;

		protected virtual void Start()
		{
			if (!CheckShaderAndCreateMaterial(ref shaderRGB, null, ref _materialRGB)
				|| !CheckShaderAndCreateMaterial(ref shaderYUV, null, ref _materialYUV))
				enabled = false;
		}

		public override bool Apply(RenderTexture source, RenderTexture destination)
		{
			if (!CheckShaderAndCreateMaterial(ref shaderRGB, null, ref _materialRGB)
				|| !CheckShaderAndCreateMaterial(ref shaderYUV, null, ref _materialYUV))
				return false;
			// monochrome true picks the RGB material and false the YUV one; only the chosen
			// material gets this frame's settings.
			var material = monochrome ? _materialRGB : _materialYUV;
			material.SetFloat("_GrainIntensityMin", grainIntensityMin);
			material.SetFloat("_GrainIntensityMax", grainIntensityMax);
			material.SetFloat("_GrainSize", grainSize);
			material.SetFloat("_ScratchIntensityMin", scratchIntensityMin);
			material.SetFloat("_ScratchIntensityMax", scratchIntensityMax);
			material.SetFloat("_ScratchFPS", scratchFPS);
			material.SetFloat("_ScratchJitter", scratchJitter);
			material.SetTexture("_GrainTex", grainTexture);
			material.SetTexture("_ScratchTex", scratchTexture);
			Graphics.Blit(source, destination, material);
			return true;
		}
	}
}

/*
 * Start turns the effect off when shaderFXAAIII is missing, and Apply checks again, passes the
 * three edge settings and draws the image in one pass through the material.
 */
using UnityEngine;

namespace Eclipse
{
	/// <summary>
	/// FXAA3 antialiasing as an image effect, drawn in one pass.
	/// </summary>
	public class ConvertedAntialiasingAsPostEffect : CameraEffectBase
	{
		public Shader shaderFXAAIII;
		public float edgeThresholdMin = 0.05f;
		public float edgeThreshold = 0.2f;
		public float edgeSharpness = 4.0f;

		Material _material;

		protected virtual void Start()
		{
			if (!CheckShaderAndCreateMaterial(ref shaderFXAAIII, null, ref _material))
				enabled = false;
		}

		public override bool Apply(RenderTexture source, RenderTexture destination)
		{
			if (!CheckShaderAndCreateMaterial(ref shaderFXAAIII, null, ref _material))
				return false;
			_material.SetFloat("_EdgeThresholdMin", edgeThresholdMin);
			_material.SetFloat("_EdgeThreshold", edgeThreshold);
			_material.SetFloat("_EdgeSharpness", edgeSharpness);
			Graphics.Blit(source, destination, _material);
			return true;
		}
	}
}

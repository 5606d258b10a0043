/*
 * Applies a fisheye distortion as a CameraEffectBase: Start turns the component off if the shader
 * check fails, and Apply checks again, sets the per-axis strengths and draws the source to the
 * destination in one pass.
 */
using UnityEngine;

namespace Eclipse
{
	/// <summary>
	/// Fisheye distortion along each axis, drawn in one pass.
	/// </summary>
	public class ConvertedFisheye : CameraEffectBase
	{
		public Shader fishEyeShader;
		public float strengthX = 0.05f;
		public float strengthY = 0.05f;

		Material _material;

		protected virtual void Start()
		{
			if (!CheckShaderAndCreateMaterial(ref fishEyeShader, null, ref _material))
				enabled = false;
		}

		public override bool Apply(RenderTexture source, RenderTexture destination)
		{
			if (!CheckShaderAndCreateMaterial(ref fishEyeShader, null, ref _material))
				return false;
			_material.SetFloat("_StrengthX", strengthX);
			_material.SetFloat("_StrengthY", strengthY);
			Graphics.Blit(source, destination, _material);
			return true;
		}
	}
}

/*
 * Draws depth of field as a CameraEffectBase. Apply blurs the source into a temporary background
 * texture. With BackgroundAndForeground quality it blurs the source again, through the same blur
 * material, into a temporary foreground texture. A bokeh pass runs over the background only when
 * bokehTexture is set. The last pass draws the source to the destination with the focal settings
 * and both temporaries bound, and then both temporaries are released.
 */
using UnityEngine;

namespace Eclipse
{
	public enum Dof34QualitySetting
	{
		OnlyBackground,
		BackgroundAndForeground
	}

	/// <summary>
	/// Depth of field: the background (and with that quality the foreground) is blurred, bokeh is drawn when it has
	/// a texture, and the image is composed around the focal point.
	/// </summary>
	public class ConvertedDepthOfField : CameraEffectBase
	{
		public Shader dofBlurShader;
		public Shader dofShader;
		public Shader bokehShader;
		public Texture2D bokehTexture;
		public Dof34QualitySetting quality = Dof34QualitySetting.OnlyBackground;
		public float focalPoint = 1f;
		public float focalSize = 0.05f;

		Material _blur;
		Material _dof;
		Material _bokeh;

		/// <summary>
		/// The component turns itself off if any shader check fails; || stops at the first failure,
		/// so the later checks are then skipped.
		/// </summary>
		protected virtual void Start()
		{
			if (!CheckShaderAndCreateMaterial(ref dofBlurShader, null, ref _blur)
				|| !CheckShaderAndCreateMaterial(ref dofShader, null, ref _dof)
				|| !CheckShaderAndCreateMaterial(ref bokehShader, null, ref _bokeh))
				enabled = false;
		}

		public override bool Apply(RenderTexture source, RenderTexture destination)
		{
			if (!CheckShaderAndCreateMaterial(ref dofBlurShader, null, ref _blur)
				|| !CheckShaderAndCreateMaterial(ref dofShader, null, ref _dof)
				|| !CheckShaderAndCreateMaterial(ref bokehShader, null, ref _bokeh))
				return false;
			var background = RenderTexture.GetTemporary(source.width, source.height);
			var foreground = RenderTexture.GetTemporary(source.width, source.height);
			// This is reset to 0 on every call because the foreground pass leaves 1 on the shared
			// blur material.
			_blur.SetFloat("_Foreground", 0);
			Graphics.Blit(source, background, _blur);
			if (quality == Dof34QualitySetting.BackgroundAndForeground)
			{
				_blur.SetFloat("_Foreground", 1);
				Graphics.Blit(source, foreground, _blur);
			}
			if (bokehTexture != null)
			{
				_bokeh.SetTexture("_BokehTex", bokehTexture);
				Graphics.Blit(background, background, _bokeh);
			}
			_dof.SetFloat("_FocalPoint", focalPoint);
			_dof.SetFloat("_FocalSize", focalSize);
			_dof.SetTexture("_TapLowBackground", background);
			_dof.SetTexture("_TapLowForeground", foreground);
			Graphics.Blit(source, destination, _dof);
			RenderTexture.ReleaseTemporary(background);
			RenderTexture.ReleaseTemporary(foreground);
			return true;
		}
	}
}

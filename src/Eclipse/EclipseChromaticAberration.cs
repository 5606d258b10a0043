/*
 * Drives only the chromatic aberration setting of an inherited vignetting effect. Start assigns
 * the vignette, separable blur and chromatic aberration shaders, and copies Intensity into
 * chromaticAberration. It then zeroes the inherited intensity, blur and blurDistance fields before
 * base.Start.
 */
using UnityEngine;

namespace Eclipse
{
    [System.Serializable]
	[AddComponentMenu("Lorrorio/Eclipse/Camera Effects/Eclipse Chromatic Aberration")]
	[ExecuteInEditMode]
	public class EclipseChromaticAberration : ConvertedVignetting
	{
		[HideInInspector]
		[SerializeField]
		protected Shader _vignetteShader;

		[HideInInspector]
		[SerializeField]
		protected Shader _separableBlurShader;

		[HideInInspector]
		[SerializeField]
		protected Shader _chromaticAberrationShader;

		[BindProperty("Intensity")]
		[SerializeField]
		protected float _intensity = 0.2f;

		public float Intensity
		{
			get
			{
				return _intensity;
			}
			set
			{
				if (CoreValidator.Different(ref _intensity, value))
					chromaticAberration = _intensity;
			}
		}

		protected override void Start()
		{
			vignetteShader = CheckShader(ref _vignetteShader, SingletonBehaviour<ShaderProvider>.Instance[EclipseShader.Vignetting]);
			separableBlurShader = CheckShader(ref _separableBlurShader, SingletonBehaviour<ShaderProvider>.Instance[EclipseShader.SeparableBlur]);
			chromAberrationShader = CheckShader(ref _chromaticAberrationShader, SingletonBehaviour<ShaderProvider>.Instance[EclipseShader.ChromaticAberration]);

			SynchronizeSettings();

			// None of these three fields is exposed here, so zeroing them leaves Intensity as the
			// one setting this component controls.
			intensity = 0;
			blur = 0;
			blurDistance = 0;

			base.Start();
		}

		protected override void SynchronizeSettings()
		{
			chromaticAberration = _intensity;
		}
	}
}

/*
 * Configures a bloom effect whose four shaders come from the ShaderProvider singleton and whose
 * intensity, threshold, blur iteration and sample distance settings are serialized here. Each
 * setter updates the serialized field and then the matching inherited field. Threshold, iterations
 * and sample distance are clamped to their inspector ranges, while intensity is only checked for a
 * change. Start assigns the shaders and synchronizes every value before base.Start runs.
 */
using UnityEngine;

namespace Eclipse
{
	[AddComponentMenu("Lorrorio/Eclipse/Camera Effects/Eclipse Bloom")]
	[ExecuteInEditMode]
	[System.Serializable]
	public class EclipseBloom : ConvertedBloom
	{
		[HideInInspector][SerializeField]
		protected Shader _lensFlareShader;

		[HideInInspector]
		[SerializeField]
		protected Shader _screenBlendShader;

		[HideInInspector]
		[SerializeField]
		protected Shader _blurAndFlaresShader;

		[HideInInspector]
		[SerializeField]
		protected Shader _brightPassFilterShader;

		[SerializeField]
		[BindProperty("Intensity")]
		protected float _intensity = 0.5f;

		[Range(-0.05f, 4f)]
		[BindProperty("Threshold")]
		[SerializeField]
		protected float _threshold = 0.5f;

		[Range(1, 4)]
		[SerializeField]
		[BindProperty("BlurIterations")]
		protected int _blurIterations = 2;

		[BindProperty("SampleDistance")]
		[Range(0.1f, 10.0f)]
		[SerializeField]
		protected float _sampleDistance = 2.5f;

		public float Intensity
		{
			get
			{
				return _intensity;
			}
			set
			{
				// Intensity has no range, so any changed value passes through.
				if (CoreValidator.Different(ref _intensity, value))
					bloomIntensity = _intensity;
			}
		}

		public float Threshold
		{
			get
			{
				return _threshold;
			}
			set
			{
				if (CoreValidator.Clamp(ref _threshold, value, -0.05f, 4))
					bloomThreshhold = _threshold;
			}
		}

		public int BlurIterations
		{
			get
			{
				return _blurIterations;
			}
			set
			{
				if (CoreValidator.Clamp(ref _blurIterations, value, 1, 4))
					bloomBlurIterations = _blurIterations;
			}
		}

		public float SampleDistance
		{
			get
			{
				return _sampleDistance;
			}
			set
			{
				// SampleDistance is stored in the inherited sepBlurSpread field, for example 2.5
				// by default.
				if (CoreValidator.Clamp(ref _sampleDistance, value, 0.1f, 10))
					sepBlurSpread = _sampleDistance;
			}
		}

		protected override void Start()
		{
			lensFlareShader = CheckShader(ref _lensFlareShader, SingletonBehaviour<ShaderProvider>.Instance[EclipseShader.LensFlareCreate]);
			screenBlendShader = CheckShader(ref _screenBlendShader, SingletonBehaviour<ShaderProvider>.Instance[EclipseShader.BlendForBloom]);
			blurAndFlaresShader = CheckShader(ref _blurAndFlaresShader, SingletonBehaviour<ShaderProvider>.Instance[EclipseShader.BlurAndFlares]);
			brightPassFilterShader = CheckShader(ref _brightPassFilterShader, SingletonBehaviour<ShaderProvider>.Instance[EclipseShader.BrightPassFilter]);

			SynchronizeSettings();

			base.Start();
		}

		protected override void SynchronizeSettings()
		{
			// Overwrites the inherited values with the serialized ones, so inspector edits take
			// effect at start.
			bloomIntensity = _intensity;
			bloomThreshhold = _threshold;
			bloomBlurIterations = _blurIterations;
			sepBlurSpread = _sampleDistance;
		}
	}
}

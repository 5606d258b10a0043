/*
 * Wraps an FXAA post effect so that its three edge settings are serialized here and forwarded to
 * the inherited fields. Each setter stores a new value and copies it across only when
 * CoreValidator.Different reports a change, with no clamping. Start assigns the FXAA3 console
 * shader from the ShaderProvider singleton, synchronizes all three values, then calls base.Start.
 */
using UnityEngine;

namespace Eclipse
{
	[AddComponentMenu("Lorrorio/Eclipse/Camera Effects/Eclipse Antialiasing")]
	[ExecuteInEditMode]
	[System.Serializable]
	public class EclipseAntialiasing : ConvertedAntialiasingAsPostEffect
	{
		[HideInInspector][SerializeField]
		protected Shader _shaderFXAA3;

		[BindProperty("EdgeMinThreshold")]
		[SerializeField]
		protected float _edgeMinThreshold = 0.05f;

		[BindProperty("EdgeThreshold")]
		[SerializeField]
		protected float _edgeThreshold = 0.2f;

		[SerializeField]
		[BindProperty("EdgeSharpness")]
		protected float _edgeSharpness = 4.0f;

		public float EdgeMinThreshold
		{
			get
			{
				return _edgeMinThreshold;
			}
			set
			{
				if (CoreValidator.Different(ref _edgeMinThreshold, value))
					edgeThresholdMin = _edgeMinThreshold;
			}
		}

		public float EdgeThreshold
		{
			get
			{
				return _edgeThreshold;
			}
			set
			{
				if (CoreValidator.Different(ref _edgeThreshold, value))
					edgeThreshold = _edgeThreshold;
			}
		}

		public float EdgeSharpness
		{
			get
			{
				return _edgeSharpness;
			}
			set
			{
				if (CoreValidator.Different(ref _edgeSharpness, value))
					edgeSharpness = _edgeSharpness;
			}
		}

		protected override void Start()
		{
			shaderFXAAIII = CheckShader(ref _shaderFXAA3, SingletonBehaviour<ShaderProvider>.Instance[EclipseShader.FXAA3Console]);

			SynchronizeSettings();

			base.Start();
		}

		protected override void SynchronizeSettings()
		{
			// _edgeMinThreshold feeds the inherited edgeThresholdMin field.
			edgeThresholdMin = _edgeMinThreshold;
			edgeThreshold = _edgeThreshold;
			edgeSharpness = _edgeSharpness;
		}
	}
}

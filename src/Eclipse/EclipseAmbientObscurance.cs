/*
 * Exposes screen-space ambient obscurance settings as validated properties that keep the
 * serialized fields and the inherited renderer fields in step. Each setter clamps into the same
 * range as the inspector attribute and copies the stored value to the inherited field only when
 * CoreValidator reports a change. The Quality preset drives BlurIterations and Downsample, while
 * setting either of those directly marks the preset Custom. Start resolves the shader, pushes
 * every serialized value through SynchronizeSettings, then calls base.Start.
 */
using UnityEngine;

namespace Eclipse
{
	[AddComponentMenu("Lorrorio/Eclipse/Camera Effects/Eclipse Ambient Obscurance")]
	[ExecuteInEditMode]
	[System.Serializable]
	public class EclipseAmbientObscurance : ConvertedAmbientObscurance
	{
		[HideInInspector][SerializeField]
		protected Shader _ambientObscuranceShader;

		[BindProperty("Quality")]
		[SerializeField]
		protected QualityPreset _quality;

		/// <summary>
		/// True only while the Quality setter is applying a preset; the setter does nothing while
		/// it is set.
		/// </summary>
		bool _applyingPreset;

		[BindProperty("Downsample")]
		[QuickEditorHeader("Advanced Settings")]
		[SerializeField]
		[Range(0, 1)]
		protected int _downsample;

		[SerializeField]
		[BindProperty("Rand")]
		protected Texture2D _rand;

		[Range(0f, 3f)]
		[SerializeField]
		[BindProperty("Intensity")]
		protected float _intensity = 0.5f;

		[SerializeField]
		[Range(0.1f, 3.0f)]
		[BindProperty("Radius")]
		protected float _radius = 0.2f;

		[SerializeField]
		[Range(0.0f, 5.0f)]
		[BindProperty("BlurFilterDistance")]
		protected float _blurFilterDistance = 1.25f;

		[Range(0, 3)]
		[SerializeField]
		[QuickEditorHeader("Advanced Settings")]
		[BindProperty("BlurIterations")]
		protected int _blurIterations = 1;

		public enum QualityPreset
		{
			High,
			Medium,
			Low,
			Custom
		}

		public QualityPreset Quality
		{
			get
			{
				return _quality;
			}
			set
			{
				// Custom changes no settings and only records the preset. Example: Low sets
				// BlurIterations 0 and Downsample 1, and each of those setters sets _quality to
				// Custom, so the assignment after the switch must come last for Low to stay
				// stored.
				if (_quality != value && !_applyingPreset)
				{
					_applyingPreset = true;

					switch (value)
					{
						case QualityPreset.High:
							BlurIterations = 3;
							Downsample = 0;
							break;
						case QualityPreset.Medium:
							BlurIterations = 1;
							Downsample = 0;
							break;
						case QualityPreset.Low:
							BlurIterations = 0;
							Downsample = 1;
							break;
					}

					_quality = value;

					_applyingPreset = false;
				}
			}
		}

		public float Intensity
		{
			get
			{
				return _intensity;
			}
			set
			{
				if (CoreValidator.Clamp(ref _intensity, value, 0, 3))
					intensity = _intensity;
			}
		}

		public float Radius
		{
			get
			{
				return _radius;
			}
			set
			{
				if (CoreValidator.Clamp(ref _radius, value, 0.1f, 3))
					radius = _radius;
			}
		}

		public float BlurFilterDistance
		{
			get
			{
				return _blurFilterDistance;
			}
			set
			{
				if (CoreValidator.Clamp(ref _blurFilterDistance, value, 0, 5))
					blurFilterDistance = _blurFilterDistance;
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
				if (CoreValidator.Clamp(ref _blurIterations, value, 0, 3))
				{
					// Any direct change, including one made by a preset, marks the preset Custom;
					// the Quality setter then overwrites this with the chosen preset.
					_quality = QualityPreset.Custom;

					blurIterations = _blurIterations;
				}
			}
		}

		public int Downsample
		{
			get
			{
				return _downsample;
			}
			set
			{
				if (CoreValidator.Clamp(ref _downsample, value, 0, 1))
				{
					_quality = QualityPreset.Custom;

					downsample = _downsample;
				}
			}
		}

		public Texture2D Rand
		{
			get
			{
				return _rand;
			}
			set
			{
				if (CoreValidator.Different(ref _rand, value))
					rand = _rand;
			}
		}

		protected override void Start()
		{
			aoShader = CheckShader(ref _ambientObscuranceShader, SingletonBehaviour<ShaderProvider>.Instance[EclipseShader.ScreenSpaceAmbientObscurance]);

			// Copies all serialized values into the inherited fields before base.Start runs.
			SynchronizeSettings();

			base.Start();
		}

		protected override void SynchronizeSettings()
		{
			intensity = _intensity;
			radius = _radius;
			blurIterations = _blurIterations;
			blurFilterDistance = _blurFilterDistance;
			downsample = _downsample;
			rand = _rand;
		}
	}
}

/*
 * Processes the camera image through a lookup texture chosen by the atmosphere volumes the camera
 * is inside. EnterVolume and ExitVolume change the volume list, and each change calls
 * SetupAtmosphere, which snapshots the current blended lookup as the source and picks the newest
 * volume's texture, or the default, as the target. Apply crossfades from source toward target over
 * the interpolation delay into _interpAtmosphere every frame, then tone-maps the frame with it.
 * OnEnable runs Initialize before its first blit.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Eclipse
{
    [System.Serializable]
    [RequireComponent(typeof(Camera))]
	public class EclipseAtmosphereViewer : CameraEffectBase
	{
		[SerializeField]
		[BindProperty("DefaultAtmosphere")]
		Texture2D _defaultAtmosphere;

		RenderTexture _sourceAtmosphere;
		RenderTexture _interpAtmosphere;
		Texture2D _targetAtmosphere;
		/// <summary>
		/// Holds the texture built by GenerateDefaultAtmosphere, so OnDestroy frees only a texture
		/// this component created and never an assigned default.
		/// </summary>
		Texture2D _generatedAtmosphere;
		Material _atmosphereInterpMaterial;
		Material _atmosphereApplyMaterial;

		float _interpolationDelay;
		float _interpolationStartTime;
		float _interpolationEndTime;

		bool _initialized;

		public Texture2D DefaultAtmosphere
		{
			get
			{
				return _defaultAtmosphere;
			}
			set
			{
				_defaultAtmosphere = value;
			}
		}

		List<EclipseAtmosphereVolume> _volumes = new List<EclipseAtmosphereVolume>();

		void Initialize()
		{
			if (!_initialized)
			{
				if (DefaultAtmosphere == null)
				{
					DefaultAtmosphere = _generatedAtmosphere = GenerateDefaultAtmosphere();
				}

				_atmosphereInterpMaterial = new Material(SingletonBehaviour<ShaderProvider>.Instance[EclipseShader.Crossfade]);
				_atmosphereInterpMaterial.hideFlags = HideFlags.HideAndDontSave;

				_atmosphereApplyMaterial = new Material(SingletonBehaviour<ShaderProvider>.Instance[EclipseShader.ToneMapping]);
				_atmosphereApplyMaterial.hideFlags = HideFlags.HideAndDontSave;

				_sourceAtmosphere = new RenderTexture(1024, 32, 0, RenderTextureFormat.ARGB32);
				_sourceAtmosphere.hideFlags = HideFlags.HideAndDontSave;

				_interpAtmosphere = new RenderTexture(1024, 32, 0, RenderTextureFormat.ARGB32);
				_interpAtmosphere.hideFlags = HideFlags.HideAndDontSave;

				_initialized = true;
			}
		}

		void OnEnable()
		{
			Initialize();

			// Seeds the blended lookup with the default so that the first crossfade starts from
			// it.
			Graphics.Blit(DefaultAtmosphere, _interpAtmosphere);
			SetupAtmosphere();
		}

		void OnDestroy()
		{
			if (_initialized)
			{
				DestroyImmediate(_atmosphereInterpMaterial);
				DestroyImmediate(_atmosphereApplyMaterial);
				DestroyImmediate(_sourceAtmosphere);
				DestroyImmediate(_interpAtmosphere);
				if (_generatedAtmosphere != null)
					DestroyImmediate(_generatedAtmosphere);
			}
		}

		public void EnterVolume(EclipseAtmosphereVolume volume)
		{
			if (volume != null)
			{
				_volumes.Add(volume);
				SetupAtmosphere();
			}
		}

		public void ExitVolume(EclipseAtmosphereVolume volume)
		{
			if (volume != null)
			{
				_volumes.Remove(volume);
				SetupAtmosphere();
			}
		}

		public Texture2D GenerateDefaultAtmosphere()
		{
			// Builds a 32x32x32 lookup laid out as 32 slices of 32x32 placed side by side, where
			// each pixel's colour equals its own coordinates scaled by 1/31. Example: x=31, y=0,
			// z=1 lands at column 63, row 0, with colour (1, 0, 1/31).
			Texture2D atmosphere = new Texture2D(1024, 32, TextureFormat.RGB24, false);

			const float colDiv = 1.0f / 31.0f;

			for (int y = 0; y < 32; y++)
			{
				for (int x = 0; x < 32; x++)
				{
					for (int z = 0; z < 32; z++)
					{
						var p = z * 32 + x;

						atmosphere.SetPixel(p, y, new Color(x * colDiv, y * colDiv, z * colDiv));
					}
				}
			}

			atmosphere.Apply();
			return atmosphere;
		}

		void SetupAtmosphere()
		{
			if (enabled)
			{
				if (_volumes.Count > 0)
				{
					// The most recently entered volume wins; with no volumes, the previous delay
					// is kept.
					EclipseAtmosphereVolume volume = _volumes[_volumes.Count - 1];
					_targetAtmosphere = volume.Atmosphere;
					_interpolationDelay = volume.InterpolationDelay;
				}
				else
				{
					_targetAtmosphere = DefaultAtmosphere;
				}

				_atmosphereInterpMaterial.mainTexture = _sourceAtmosphere;
				_atmosphereInterpMaterial.SetTexture("_NextTex", _targetAtmosphere);

				_interpolationStartTime = Time.time;
				_interpolationEndTime = _interpolationStartTime + _interpolationDelay;

				Graphics.Blit(_interpAtmosphere, _sourceAtmosphere);
			}
		}

		public override bool Apply(RenderTexture source, RenderTexture destination)
		{
			float alpha = 1;

			// Alpha rises linearly to 1; with a 2 s delay and 0.5 s elapsed it is 0.25. A zero
			// delay makes the end time equal the start time, so this branch is skipped and no
			// division by zero occurs.
			if (Time.time < _interpolationEndTime)
			{
				alpha = (Time.time - _interpolationStartTime) / (_interpolationDelay);
			}

			_atmosphereInterpMaterial.SetFloat("_NextAlpha", alpha);
			Graphics.Blit(_sourceAtmosphere, _interpAtmosphere, _atmosphereInterpMaterial);

			_atmosphereApplyMaterial.SetTexture("_ToneMap", _interpAtmosphere);
			Graphics.Blit(source, destination, _atmosphereApplyMaterial);

			return true;
		}
	}
}

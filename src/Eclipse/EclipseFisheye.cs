/*
 * Serializes fisheye strength per axis and forwards it to the inherited strengthX and strengthY
 * fields. Strength is a convenience that writes the same value to both axes through their setters,
 * and its getter returns the X value. Start assigns the fisheye shader and synchronizes both axes
 * before base.Start.
 */
using UnityEngine;

namespace Eclipse
{
	[AddComponentMenu("Lorrorio/Eclipse/Camera Effects/Eclipse Fisheye")]
	[ExecuteInEditMode]
	[System.Serializable]
	public class EclipseFisheye : ConvertedFisheye
	{
		[SerializeField]
		[HideInInspector]
		protected Shader _fishEyeShader;

		[BindProperty("Strength")]
		[Range(0f, 1.5f)]
		[SerializeField]
		private float _strength;
		[SerializeField]
		[BindProperty("StrengthX")]
		[Range(0f, 1.5f)]
		protected float _strengthX = 0.05f;

		[SerializeField]
		[BindProperty("StrengthY")]
		[Range(0f, 1.5f)]
		protected float _strengthY = 0.05f;

		public Shader FishEyeShader
		{
			get
			{
				return _fishEyeShader;
			}
			set
			{
				if (CoreValidator.Different(ref _fishEyeShader, value))
					fishEyeShader = _fishEyeShader;
			}
		}

		public float Strength
		{
			get
			{
				return _strengthX;
			}
			set
			{
				// The change test compares against _strength, the last combined value, not the
				// current axes. So after StrengthX is set on its own, setting Strength again to
				// its earlier value does nothing.
				if (_strength != value)
				{
					_strength = value;
					StrengthX = value;
					StrengthY = value;
				}
			}
		}

		public float StrengthX
		{
			get
			{
				return _strengthX;
			}
			set
			{
				if (CoreValidator.Different(ref _strengthX, value))
					strengthX = _strengthX;
			}
		}

		public float StrengthY
		{
			get
			{
				return _strengthY;
			}
			set
			{
				if (CoreValidator.Different(ref _strengthY, value))
					strengthY = _strengthY;
			}
		}

		protected override void Start()
		{
			fishEyeShader = CheckShader(ref _fishEyeShader, SingletonBehaviour<ShaderProvider>.Instance[EclipseShader.FisheyeShader]);

			SynchronizeSettings();

			base.Start();
		}

		protected override void SynchronizeSettings()
		{
			strengthX = _strengthX;
			strengthY = _strengthY;
		}
	}
}

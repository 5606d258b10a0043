/*
 * Sets the focus of an inherited depth-of-field effect from the camera's EclipseOpticalSystem.
 * Start assigns three shaders, passes on the bokeh texture and forces background-and-foreground
 * quality. Every Update then computes the near and far sharpness limits, places the focal point
 * midway between them and sets focalSize to their span.
 */
using UnityEngine;

namespace Eclipse
{
	[AddComponentMenu("Lorrorio/Eclipse/Camera Effects/Eclipse Depth of Field")]
	[ExecuteInEditMode]
	[RequireComponent(typeof(EclipseOpticalSystem))]
	[System.Serializable]
	public class EclipseDepthOfField : ConvertedDepthOfField
	{
		[HideInInspector]
		[SerializeField]
		protected Shader _blurShader;

		[HideInInspector]
		[SerializeField]
		protected Shader _dofShader;

		[SerializeField]
		[HideInInspector]
		protected Shader _bokehShader;

		[SerializeField]
		[HideInInspector]
		protected Texture2D _bokehTexture;

		protected override void Start()
		{
			dofBlurShader = CheckShader(ref _blurShader, SingletonBehaviour<ShaderProvider>.Instance[EclipseShader.DepthOfFieldBlur]);
			dofShader = CheckShader(ref _dofShader, SingletonBehaviour<ShaderProvider>.Instance[EclipseShader.DepthOfField]);
			bokehShader = CheckShader(ref _bokehShader, SingletonBehaviour<ShaderProvider>.Instance[EclipseShader.DepthOfFieldBokeh]);

			SynchronizeSettings();
			quality = Dof34QualitySetting.BackgroundAndForeground;

			base.Start();
		}

		protected override void SynchronizeSettings()
		{
			bokehTexture = _bokehTexture;
		}

		protected virtual void Update()
		{
			float near, far;

			CalculateBlurLimits(out near, out far);

			focalPoint = (near + far) / 2;
			focalSize = Mathf.Max(far - near, 0);
		}

		public void CalculateBlurLimits(out float near, out float far)
		{
			// Without an optical system, these defaults are returned unchanged.
			near = float.Epsilon;
			far = float.MaxValue;

			var opticalSystem = GetComponent<EclipseOpticalSystem>();

			if (opticalSystem != null)
			{
				float f = opticalSystem.FocalLength;
				// A is the hyperfocal distance f²/(N·c) + f; near = s(A−f)/(A+s−2f) and far =
				// s(A−f)/(A−s). Example: f=50, N=2, c=0.03 and s=5000 give A≈41717, near≈4469 and
				// far≈5674, so Update sets focalPoint≈5072 and focalSize≈1205.
				float A = opticalSystem.FocalLength * opticalSystem.FocalLength / opticalSystem.FNumber / opticalSystem.CircleOfConfusionDiameter + opticalSystem.FocalLength;
				float nearDistance = opticalSystem.FocusDistance * (A - f);

				float denominatorNear = A + opticalSystem.FocusDistance - 2 * opticalSystem.FocalLength;

				if (denominatorNear == 0)
				{
					if (nearDistance > 0)
					{
						near = float.MaxValue;
					}
					else
					{
						near = 0;
					}
				}
				else
				{
					near = (nearDistance) / (denominatorNear);
				}

				float farDistance = opticalSystem.FocusDistance * (A - f);
				float denominatorFar = (A - opticalSystem.FocusDistance);

				// At or beyond the hyperfocal distance, the far limit is unbounded; the sign test
				// reuses nearDistance, which equals farDistance.
				if (denominatorFar <= 0)
				{
					if (nearDistance > 0)
					{
						far = float.MaxValue;
					}
					else
					{
						far = 0;
					}
				}
				else
				{
					far = (farDistance) / (denominatorFar);
				}
			}
		}
	}
}

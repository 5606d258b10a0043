/*
 * Start turns the effect off when there is no shader, and since the provided shader is null, only
 * the serialized aoShader counts. Apply checks again on every frame and then passes the settings
 * to the material. It draws the obscurance into a temporary target, blurs that target in place,
 * composes the final image and releases the target.
 */
using UnityEngine;

namespace Eclipse
{
	/// <summary>
	/// Screen-space ambient obscurance: drawn into a target downsampled by its setting, blurred once per iteration and
	/// composed with the image.
	/// </summary>
	public class ConvertedAmbientObscurance : CameraEffectBase
	{
		public Shader aoShader;
		public float intensity = 0.5f;
		public float radius = 0.2f;
		public int blurIterations = 1;
		public float blurFilterDistance = 1.25f;
		public int downsample;
		public Texture2D rand;

		Material _material;

		protected virtual void Start()
		{
			if (!CheckShaderAndCreateMaterial(ref aoShader, null, ref _material))
				enabled = false;
		}

		public override bool Apply(RenderTexture source, RenderTexture destination)
		{
			if (!CheckShaderAndCreateMaterial(ref aoShader, null, ref _material))
				return false;
			_material.SetFloat("_Intensity", intensity);
			_material.SetFloat("_Radius", radius);
			_material.SetFloat("_BlurIterations", blurIterations);
			_material.SetFloat("_BlurFilterDistance", blurFilterDistance);
			_material.SetFloat("_Downsample", downsample);
			_material.SetTexture("_Rand", rand);
			// The downsample setting is a right shift: at 1920 by 1080 with downsample 1 the
			// target is 960 by 540, and with 0 it is full size.
			var obscurance = RenderTexture.GetTemporary(source.width >> downsample, source.height >> downsample);
			_material.SetTexture("_AOTex", obscurance);
			Graphics.Blit(source, obscurance, _material);
			// With blurIterations at 0 or below, no blur pass runs.
			for (int i = 0; i < blurIterations; i++)
				Graphics.Blit(obscurance, obscurance, _material);
			// The material reads the blurred obscurance through _AOTex, which was set earlier.
			Graphics.Blit(source, destination, _material);
			RenderTexture.ReleaseTemporary(obscurance);
			return true;
		}
	}
}

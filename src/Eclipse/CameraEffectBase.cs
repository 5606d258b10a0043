using UnityEngine;

namespace Eclipse
{
	/// <summary>
	/// Base of the camera effects: OnRenderImage draws through Apply, and passes the image through unchanged when
	/// Apply draws nothing.
	/// </summary>
	public abstract class CameraEffectBase : MonoBehaviour
	{
		public abstract bool Apply(RenderTexture source, RenderTexture destination);

		protected virtual void SynchronizeSettings()
		{
		}

		protected void OnRenderImage(RenderTexture source, RenderTexture destination)
		{
			if (!Apply(source, destination))
				Graphics.Blit(source, destination);
		}

		/// <summary>
		/// Keeps the serialized shader, else takes and stores the provided one.
		/// </summary>
		protected Shader CheckShader(ref Shader shader, Shader provided)
		{
			if (shader == null)
				shader = provided;
			return shader;
		}

		/// <summary>
		/// Makes the material for the shader, unless it already has it; false (and no material) without a shader.
		/// </summary>
		protected bool CheckShaderAndCreateMaterial(ref Shader shader, Shader provided, ref Material material)
		{
			if (CheckShader(ref shader, provided) == null)
			{
				material = null;
				return false;
			}
			if (material == null || material.shader != shader)
			{
				material = new Material(shader);
				material.hideFlags = HideFlags.DontSave;
			}
			return true;
		}
	}
}

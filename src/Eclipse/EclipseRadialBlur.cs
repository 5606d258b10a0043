/*
 * Applies a radial blur as a camera effect, using one or more blit passes through a material built
 * from a provider shader. Start creates the material and OnDestroy destroys it. While no material
 * exists, Apply returns false without drawing. The setters here only clamp the fields. Intensity
 * and blur strength reach the shader each time Apply runs, and Passes sets how many blits it
 * makes.
 */
using System;
using UnityEngine;

namespace Eclipse
{
    [ExecuteInEditMode, AddComponentMenu("Lorrorio/Eclipse/Camera Effects/Eclipse Radial Blur"), Serializable]
    public class EclipseRadialBlur : CameraEffectBase
    {
        [BindProperty("Intensity"), SerializeField, Range(0f, 1f)]
        private float _intensity = 1f;

        [Range(0f, 1f)]
        [BindProperty("BlurStrength"), SerializeField]
        private float _blurStrength = 0.5f;

        /// <summary>
        /// The Range attribute is float but the field is an int, and the Passes setter clamps it to
        /// 1 through 10.
        /// </summary>
        [Range(1f, 10f), BindProperty("Passes"), SerializeField]
        private int _passes = 4;

        [HideInInspector, SerializeField]
        private Shader _radialBlurShader;

        private Material _material;

        public float Intensity { get { return _intensity; } set { CoreValidator.Clamp(ref _intensity, value, 0f, 1f); } }
        public float BlurStrength { get { return _blurStrength; } set { CoreValidator.Clamp(ref _blurStrength, value, 0f, 1f); } }
        public int Passes { get { return _passes; } set { CoreValidator.Clamp(ref _passes, value, 1, 10); } }

        private void Start()
        {
            // Apply returns false until this call has filled _material.
            CheckShaderAndCreateMaterial(ref _radialBlurShader, ShaderProvider.Instance[EclipseShader.RadialBlur], ref _material);
        }

        private void OnDestroy()
        {
            if (_material != null)
                DestroyImmediate(_material);
        }

        public override bool Apply(RenderTexture source, RenderTexture destination)
        {
            if (_material == null)
                return false;

            // Uniforms are set on every call, so a changed property shows on the next rendered
            // frame.
            _material.SetFloat("_Intensity", _intensity);
            _material.SetFloat("_BlurStrength", _blurStrength);

            // A single pass goes straight from source to destination with no temporary texture.
            if (_passes == 1)
                Graphics.Blit(source, destination, _material);
			
            else
            {
                // With N passes the blits run source to buffer, N-2 times buffer to a fresh buffer,
                // then buffer to destination; for 4 passes that is 1 + 2 + 1 = 4 blits.
                var buffer = RenderTexture.GetTemporary(source.width, source.height);

                Graphics.Blit(source, buffer, _material);

                for (int i = 2; i < _passes; ++i)
                {
                    var next = RenderTexture.GetTemporary(source.width, source.height);
                    Graphics.Blit(buffer, next, _material);
                    // The previous buffer is released only after it has been read, so at most two
                    // temporaries exist at a time.
                    RenderTexture.ReleaseTemporary(buffer);
                    buffer = next;
                }

                Graphics.Blit(buffer, destination, _material);
                // The temporary textures are released in the same call that acquired them, so none
                // is held between frames.
                RenderTexture.ReleaseTemporary(buffer);
            }
            return true;
        }
    }
}

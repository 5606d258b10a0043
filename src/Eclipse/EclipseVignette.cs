/*
 * Wraps ConvertedVignetting so its intensity, corner blur and blur spread come from serialized
 * fields. The setters copy a value to the inherited field only when the difference check returns
 * true, and they set no range limits. Start assigns the three serialized shaders, syncs the values
 * and sets chromatic aberration to zero, all before the base Start runs.
 */
using UnityEngine;

namespace Eclipse
{
    [AddComponentMenu("Lorrorio/Eclipse/Camera Effects/Eclipse Vignette"), ExecuteInEditMode, System.Serializable]
    public class EclipseVignette : ConvertedVignetting
    {
        [SerializeField, BindProperty("BlurredCorners")]
        protected float _blurredCorners;
        [BindProperty("Intensity"), SerializeField]
        protected float _intensity = 0.375f;
        [BindProperty("BlurDistance"), SerializeField]
        protected float _blurDistance = 0.75f;

        [HideInInspector, SerializeField]
        protected Shader _vignetteShader;
        [HideInInspector, SerializeField]
        protected Shader _separableBlurShader;
        [SerializeField, HideInInspector]
        protected Shader _chromaticAberrationShader;

        public float Intensity { get { return _intensity; } set { if (CoreValidator.Different(ref _intensity, value)) intensity = _intensity; } }
        /// <summary>
        /// BlurredCorners feeds the base field blur, and BlurDistance feeds blurSpread.
        /// </summary>
        public float BlurredCorners { get { return _blurredCorners; } set { if (CoreValidator.Different(ref _blurredCorners, value)) blur = _blurredCorners; } }
        public float BlurDistance { get { return _blurDistance; } set { if (CoreValidator.Different(ref _blurDistance, value)) blurSpread = _blurDistance; } }

        protected override void Start()
        {
            vignetteShader = _vignetteShader;
            separableBlurShader = _separableBlurShader;
            chromAberrationShader = _chromaticAberrationShader;
            SynchronizeSettings();
            // Chromatic aberration is not part of SynchronizeSettings, so only Start sets it and a
            // later sync leaves it unchanged.
            chromaticAberration = 0f;
            base.Start();
        }

        protected override void SynchronizeSettings()
        {
            intensity = _intensity;
            blur = _blurredCorners;
            blurSpread = _blurDistance;
        }
    }
}

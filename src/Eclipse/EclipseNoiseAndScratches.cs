/*
 * Drives a film grain and scratch camera effect from serialized, range-limited fields and mirrors
 * each one into the matching lowercase field inherited from ConvertedNoiseEffect. Numeric setters
 * clamp to the same bounds as their Range attribute and copy to the inherited field when the clamp
 * call returns true. The bool and texture setters use a difference check instead. Start resolves
 * the RGB and YUV shaders from ShaderProvider and copies all settings before calling the base
 * Start, so the base sees shaders and values already in place.
 */
using System;
using UnityEngine;

namespace Eclipse
{
    [AddComponentMenu("Lorrorio/Eclipse/Camera Effects/Eclipse Noise And Scratches"), ExecuteInEditMode, Serializable]
    public class EclipseNoiseAndScratches : ConvertedNoiseEffect
    {
        /// <summary>
        /// BindProperty names match the public properties below, through which bound values are
        /// clamped and mirrored.
        /// </summary>
        [BindProperty("Monochrome")]
        [SerializeField]
        private bool _monochrome = true;

        /// <summary>
        /// The min and max of each intensity pair are clamped on their own, and the setters do not
        /// compare one with the other.
        /// </summary>
        [BindProperty("GrainIntensityMin")]
        [Range(0f, 5f)]
        [SerializeField]
        private float _grainIntensityMin = 0.1f;

        [Range(0f, 5f)]
        [SerializeField]
        [BindProperty("GrainIntensityMax")]
        private float _grainIntensityMax = 0.2f;

        /// <summary>
        /// Grain size has a lower bound of 0.1, not zero, unlike the intensity fields.
        /// </summary>
        [Range(0.1f, 50f)]
        [BindProperty("GrainSize")]
        [SerializeField]
        private float _grainSize = 2f;

        [Range(0f, 5f)]
        [BindProperty("ScratchIntensityMin")]
        [SerializeField]
        private float _scratchIntensityMin = 0.05f;

        [SerializeField]
        [Range(0f, 5f)]
        [BindProperty("ScratchIntensityMax")]
        private float _scratchIntensityMax = 0.25f;

        /// <summary>
        /// Scratch FPS is kept between 1 and 30 frames per second.
        /// </summary>
        [Range(1f, 30f)]
        [BindProperty("ScratchFPS")]
        [SerializeField]
        private float _scratchFPS = 10f;

        [SerializeField]
        [BindProperty("ScratchJitter")]
        [Range(0f, 1f)]
        private float _scratchJitter = 0.01f;

        [BindProperty("GrainTexture")]
        [SerializeField]
        private Texture _grainTexture;

        [BindProperty("ScratchTexture")]
        [SerializeField]
        private Texture _scratchTexture;

        /// <summary>
        /// Hidden shader fields are filled through CheckShader in Start, not set by hand in the
        /// inspector.
        /// </summary>
        [HideInInspector, SerializeField]
        private Shader _shaderRGB;

        [HideInInspector, SerializeField]
        private Shader _shaderYUV;

        public bool Monochrome { get { return _monochrome; } set { if (CoreValidator.Different(ref _monochrome, value)) monochrome = _monochrome; } }
        /// <summary>
        /// The setter passes the same 0 to 5 range as the Range attribute, so code and inspector
        /// are held to one bound; an input of 7 is held to 5.
        /// </summary>
        public float GrainIntensityMin { get { return _grainIntensityMin; } set { if (CoreValidator.Clamp(ref _grainIntensityMin, value, 0f, 5f)) grainIntensityMin = _grainIntensityMin; } }
        public float GrainIntensityMax { get { return _grainIntensityMax; } set { if (CoreValidator.Clamp(ref _grainIntensityMax, value, 0f, 5f)) grainIntensityMax = _grainIntensityMax; } }
        public float GrainSize { get { return _grainSize; } set { if (CoreValidator.Clamp(ref _grainSize, value, 0.1f, 50f)) grainSize = _grainSize; } }
        public float ScratchIntensityMin { get { return _scratchIntensityMin; } set { if (CoreValidator.Clamp(ref _scratchIntensityMin, value, 0f, 5f)) scratchIntensityMin = _scratchIntensityMin; } }
        public float ScratchIntensityMax { get { return _scratchIntensityMax; } set { if (CoreValidator.Clamp(ref _scratchIntensityMax, value, 0f, 5f)) scratchIntensityMax = _scratchIntensityMax; } }
        public float ScratchFPS { get { return _scratchFPS; } set { if (CoreValidator.Clamp(ref _scratchFPS, value, 1f, 30f)) scratchFPS = _scratchFPS; } }
        public float ScratchJitter { get { return _scratchJitter; } set { if (CoreValidator.Clamp(ref _scratchJitter, value, 0f, 1f)) scratchJitter = _scratchJitter; } }
        public Texture GrainTexture { get { return _grainTexture; } set { if (CoreValidator.Different(ref _grainTexture, value)) grainTexture = _grainTexture; } }
        public Texture ScratchTexture { get { return _scratchTexture; } set { if (CoreValidator.Different(ref _scratchTexture, value)) scratchTexture = _scratchTexture; } }

        protected override void Start()
        {
            // CheckShader gets the serialized field by reference along with the provider's shader,
            // and its result becomes the base effect's shader.
            shaderRGB = CheckShader(ref _shaderRGB, ShaderProvider.Instance[EclipseShader.NoiseShaderRGB]);
            shaderYUV = CheckShader(ref _shaderYUV, ShaderProvider.Instance[EclipseShader.NoiseShaderYUV]);
            // Settings are copied before base.Start, so the base effect starts with the serialized
            // values rather than its own defaults.
            SynchronizeSettings();
            base.Start();
        }

        /// <summary>
        /// Copies all ten values without any change check, and unlike the light class it does not
        /// call a base SynchronizeSettings.
        /// </summary>
        protected override void SynchronizeSettings()
        {
            monochrome = _monochrome;
            grainIntensityMin = _grainIntensityMin;
            grainIntensityMax = _grainIntensityMax;
            grainSize = _grainSize;
            scratchIntensityMin = _scratchIntensityMin;
            scratchIntensityMax = _scratchIntensityMax;
            scratchFPS = _scratchFPS;
            scratchJitter = _scratchJitter;
            grainTexture = _grainTexture;
            scratchTexture = _scratchTexture;
        }
    }
}

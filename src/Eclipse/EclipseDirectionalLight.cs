/*
 * Wraps a Unity Light as the directional light of an Eclipse rig and keeps a serialized cookie
 * texture and cookie size in step with that light. Each setter copies its value to the light only
 * when the validator call returns true, while SynchronizeSettings copies every field after the
 * base sync. When the light is selected in the editor, it draws eight parallel rays along its
 * forward axis, sized to keep a steady length on screen.
 */
using System;
using UnityEngine;

namespace Eclipse
{
    /// <summary>
    /// This class defines a directional light attached to an Eclipse light rig.
    /// </summary>
    [ExecuteInEditMode]
    [Serializable]
    public class EclipseDirectionalLight : EclipseLightBase
    {
        /// <summary>
        /// Textured light cookie.
        /// </summary>
        [BindProperty("Cookie"), SerializeField, HideInInspector]
        protected Texture2D _cookie;
        /// <summary>
        /// Textured light cookie size.
        /// </summary>
        [BindProperty("CookieSize")]
        [SerializeField, HideInInspector]
        protected float _cookieSize = 10;

        /// <inheritdoc cref="_cookie"/>
        public Texture2D Cookie { get { return _cookie; } set { if (CoreValidator.Different(ref _cookie, value)) LightComponent.cookie = _cookie; } }
        /// <inheritdoc cref="_cookieSize"/>
        public float CookieSize { get { return _cookieSize; } set { if (CoreValidator.Floor(ref _cookieSize, value)) LightComponent.cookieSize = _cookieSize; } }

        /// <see cref="EclipseLightBase.Awake"/>
        protected override void Awake()
        {
            GizmoPath = "hiber-unity-eclipse/Gizmo_DirectionalLight";
            base.Awake();
            // Runs after base.Awake, so the light component is pushed the cookie values as soon as
            // the object wakes.
            SynchronizeSettings();
        }

        /// <see cref="EclipseLightBase.SynchronizeSettings"/>
        protected override void SynchronizeSettings()
        {
            base.SynchronizeSettings();
            // Set after base.SynchronizeSettings, so the type is always directional, whatever the
            // base sync or inspector left.
            LightComponent.type = LightType.Directional;
            LightComponent.cookie = _cookie;
            LightComponent.cookieSize = _cookieSize;
        }

        /// <see cref="EclipseLightBase.OnDrawGizmosSelected"/>
        protected override void OnDrawGizmosSelected()
        {
            base.OnDrawGizmosSelected();
            var pos1 = transform.position;
            // Projecting to screen space, moving 75 pixels right and projecting back gives the
            // world distance that spans 75 pixels at the light's depth, so the gizmo keeps its
            // on-screen size as the camera zooms.
            var pos2 = Camera.current.WorldToScreenPoint(pos1);
            pos2 += new Vector3(75, 0, 0);
            var pos3 = Camera.current.ScreenToWorldPoint(pos2);
            var diff = pos3 - pos1;
            var sizeMagnitude = diff.magnitude;
            // Rotating local +Z by the light's rotation gives its forward axis, and each ray is
            // sizeMagnitude long.
            var direction = transform.rotation * new Vector3(0, 0, 1) * sizeMagnitude;
            var vector1 = transform.rotation * new Vector3(1, 0, 0);
            var vector2 = transform.rotation * new Vector3(0, 1, 0);
            var lineCount = 8;
            var radians = 2f * Mathf.PI / lineCount;
            var radius = 0.2f; //20% of orbit

            Gizmos.color = GetGizmoColor();
            for (var i = 0; i < lineCount; i++)
            {
                var angle = radians * i;
                // The start points lie on a circle in the light's local XY plane with radius 0.2 ×
                // sizeMagnitude; with sizeMagnitude 5 the circle has radius 1 and each ray is 5
                // long.
                var x = Mathf.Cos(angle) * sizeMagnitude * radius;
                var y = Mathf.Sin(angle) * sizeMagnitude * radius;
                var pos = transform.position + vector1 * x + vector2 * y;

                Gizmos.DrawLine(pos, pos + direction);
            }
        }
    }
}

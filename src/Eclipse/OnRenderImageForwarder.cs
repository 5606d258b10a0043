/*
 * Forwards a camera's OnRenderImage callback to subscribed handlers, passing them the source and
 * destination textures. Subscribe adds a new forwarder per call, and Unsubscribe removes the
 * handler from every forwarder on the object. A forwarder with no handlers destroys itself on its
 * next Update. Until then it copies the source straight to the destination.
 */
using System;
using UnityEngine;

namespace Eclipse
{
    /// <summary>
    /// Encapsulates and forwards a monobehaviour OnRenderImage function.
    /// </summary>
    public class OnRenderImageForwarder : MonoBehaviour
    {
        public delegate void OnRenderImageDelegate(object sender, OnRenderImageEventArgs args);

        /// <summary>
        /// Carries the two render textures Unity passes to OnRenderImage and exposes them read-only
        /// to handlers.
        /// </summary>
        public class OnRenderImageEventArgs : EventArgs
        {
            private RenderTexture mSource;
            private RenderTexture mDestination;

            public OnRenderImageEventArgs(RenderTexture source, RenderTexture destination)
            {
                mSource = source;
                mDestination = destination;
            }

            public RenderTexture Source { get { return mSource; } }
            public RenderTexture Destination { get { return mDestination; } }
        }

        public event OnRenderImageDelegate OnRenderImageFired;
        public static void Subscribe(GameObject go, OnRenderImageDelegate handler)
        {
            if (go != null && handler != null)
            {
                var forwarder = go.AddComponent<OnRenderImageForwarder>();
                // Handlers are expected to write the destination texture themselves, because this
                // forwarder then does no blit of its own.
                forwarder.OnRenderImageFired += handler;
            }
        }
        public static void Unsubscribe(GameObject go, OnRenderImageDelegate handler)
        {
            if (go != null && handler != null)
            {
                // Each Subscribe added its own forwarder, so the handler is removed from all of them.
                foreach (var forwarder in go.GetComponents<OnRenderImageForwarder>())
                    forwarder.OnRenderImageFired -= handler;
            }
        }

        void Update()
        {
            // Removing the empty forwarder also takes it out of the image effect chain.
            if (OnRenderImageFired == null)
                DestroyImmediate(this);
        }

        void OnRenderImage(RenderTexture src, RenderTexture dest)
        {
            // With handlers attached, only they produce the output.
            if (OnRenderImageFired != null)
                OnRenderImageFired(this, new OnRenderImageEventArgs(src, dest));
            else
                Graphics.Blit(src, dest);
        }
    }
}

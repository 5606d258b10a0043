/*
 * Forwards a camera's OnPreRender callback to subscribed handlers through a component added to the
 * GameObject. Subscribe always adds a fresh forwarder holding the handler, Unsubscribe strips the
 * handler from every forwarder there, and any forwarder whose event is empty destroys itself in
 * its next Update.
 */
using System;
using UnityEngine;

namespace Eclipse
{
    /// <summary>
    /// Encapsulates and forwards a monobehaviour OnPreRender function.
    /// </summary>
    public class OnPreRenderForwarder : MonoBehaviour
    {
        public delegate void OnPreRenderDelegate(object sender, EventArgs args);

        public event OnPreRenderDelegate OnPreRenderFired;
        public static void Subscribe(GameObject go, OnPreRenderDelegate handler)
        {
            if (go != null && handler != null)
            {
                // A new component is added per call, so repeated subscriptions of one handler make
                // it fire once per forwarder.
                var forwarder = go.AddComponent<OnPreRenderForwarder>();
                forwarder.OnPreRenderFired += handler;
            }
        }
        public static void Unsubscribe(GameObject go, OnPreRenderDelegate handler)
        {
            if (go != null && handler != null)
            {
                // Each Subscribe added its own forwarder, so the handler is removed from all of them.
                foreach (var forwarder in go.GetComponents<OnPreRenderForwarder>())
                    forwarder.OnPreRenderFired -= handler;
            }
        }

        void Update()
        {
            // Unsubscribe only detaches handlers, and this check is what removes the then-empty
            // component.
            if (OnPreRenderFired == null)
                DestroyImmediate(this);
        }

        void OnPreRender()
        {
            if (OnPreRenderFired != null)
                OnPreRenderFired(this, new EventArgs());
        }
    }
}

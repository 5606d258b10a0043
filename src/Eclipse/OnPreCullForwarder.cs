/*
 * Lets other code receive a camera's OnPreCull callback by adding a forwarder component to the
 * GameObject, which raises an event. Each Subscribe adds a new forwarder, and Unsubscribe removes
 * the handler from all of them. A forwarder left with no handlers destroys itself on its next
 * Update.
 */
using System;
using UnityEngine;

namespace Eclipse
{
    /// <summary>
    /// Encapsulates and forwards a monobehaviour OnPreCull function.
    /// </summary>
    public class OnPreCullForwarder : MonoBehaviour
    {
        public delegate void OnPreCullDelegate(object sender, EventArgs args);

        public event OnPreCullDelegate OnPreCullFired;
        public static void Subscribe(GameObject go, OnPreCullDelegate handler)
        {
            if (go != null && handler != null)
            {
                // Subscribing the same handler twice adds two forwarders, so the handler then runs
                // twice per cull.
                var forwarder = go.AddComponent<OnPreCullForwarder>();
                forwarder.OnPreCullFired += handler;
            }
        }
        public static void Unsubscribe(GameObject go, OnPreCullDelegate handler)
        {
            if (go != null && handler != null)
            {
                // Each Subscribe added its own forwarder, so the handler is removed from all of them.
                foreach (var forwarder in go.GetComponents<OnPreCullForwarder>())
                    forwarder.OnPreCullFired -= handler;
            }
        }

        void Update()
        {
            // An empty event means every handler has been unsubscribed, so the component removes
            // itself.
            if (OnPreCullFired == null)
                DestroyImmediate(this);
        }

        void OnPreCull()
        {
            // Unity calls OnPreCull only on scripts attached to a camera's GameObject, so handlers
            // on other objects never fire.
            if (OnPreCullFired != null)
                OnPreCullFired(this, new EventArgs());
        }
    }
}

using UnityEngine;
using UnityEngine.VR;
using System;
using VRStandardAssets.Utils;

namespace Garrarex {
    /// <summary>
    /// Casts a gaze ray from the camera every frame and measures how long it stays on one item.
    /// Dwells longer than the threshold are reported to GarrarexClient as view events.
    /// </summary>
    public class VREyeRaycaster : MonoBehaviour {
        public event Action<RaycastHit> OnRaycasthit;

        [SerializeField] private Transform m_Camera;    
        [SerializeField] private LayerMask m_ExclusionLayers;           // Layers to exclude from the raycast.
        [SerializeField] private bool m_ShowDebugRay;          // Optionally show the debug ray.
        [SerializeField] private float m_DebugRayLength = 5f;           // Debug ray length.
        [SerializeField] private float m_DebugRayDuration = 1f;         // How long the Debug ray will remain visible.
        [SerializeField] private float m_RayLength = 500f;              // How far into the scene the ray is cast.
        [SerializeField] private float m_CreateEventThreshold = 0.2f;

        VRInteractiveItem m_CurrentInteractible;                // The current interactive item
        VRInteractiveItem m_LastInteractible;                   // The last interactive item

        private GarrarexClient garrarexClient;

        private float duration = 0.0f;
 

        // Utility for other classes to get the current interactive item
        public VRInteractiveItem CurrentInteractible {
            get { return m_CurrentInteractible; }
        }


        private void OnEnable() {
        }


        private void OnDisable() {
        }


        private void Start () {
            // Relies on a GarrarexClient having set instance in its Awake. Without one, reporting
            // a dwell dereferences null.
            this.garrarexClient = GarrarexClient.instance;
        }
 

        private void Update() {
            EyeRaycast();
        }


        private void EyeRaycast() {
            if (m_ShowDebugRay) {
                Debug.DrawRay (m_Camera.position, m_Camera.forward * m_DebugRayLength, Color.blue, m_DebugRayDuration);
            }

            // Used to determine where the raycast hit.
            Ray ray = new Ray(m_Camera.position, m_Camera.forward);
            RaycastHit hit;

            // Do the raycast forweards to see if we hit an interactive item
            if (Physics.Raycast(ray, out hit, m_RayLength, ~ m_ExclusionLayers)) {
                VRInteractiveItem interactible = hit.collider.GetComponent<VRInteractiveItem>();    //attempt to get the VRInteractiveItem on the hit object
                m_CurrentInteractible = interactible;

                if (interactible && interactible != m_LastInteractible)
                    interactible.Over();

                // Dwell time also accumulates while repeatedly hitting an object without
                // VRInteractiveItem (null == null). That time is discarded when deactivation sees
                // no last item.
                if (interactible == m_LastInteractible) {
                    this.duration += Time.deltaTime;
                } else {
                    // On a switch, the previous item's dwell is reported and the timer restarts.
                    // The switching frame's deltaTime is not counted.
                    this.DeactiveLastInteractible ();
                }

                m_LastInteractible = interactible;

                if (OnRaycasthit != null)
                    OnRaycasthit(hit);
            } else {
                // Nothing was hit, deactive the last interactive item.
                this.DeactiveLastInteractible ();

                // Nothing was hit, clear the CurrentInteractible.
                m_CurrentInteractible = null;
            }
        }

        private void DeactiveLastInteractible () {
            if (this.m_LastInteractible == null) {
                this.duration = 0.0f;
                return;
            }

            // The event ends now and its start is derived from the duration. Dwells at or below
            // the threshold (default 0.2 s) are dropped.
            if (this.duration > this.m_CreateEventThreshold) {
                this.garrarexClient.CreateEvent (
                        this.m_LastInteractible.EventCode,
                        DateTime.Now,
                        this.duration);
            }

            this.duration = 0.0f;

            this.m_LastInteractible.Out ();
            // Clearing the last item makes Over fire again if the gaze returns to it.
            this.m_LastInteractible = null;
        }
 

        private void HandleUp() {
        }


        private void HandleDown() {
        }


        private void HandleClick() {
        }


        private void HandleDoubleClick() {
        }
    }
}

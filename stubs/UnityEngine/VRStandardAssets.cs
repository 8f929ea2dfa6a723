// Stand-in for Unity's VR sample assets (VRStandardAssets.Utils): the gazeable item's events, the
// gaze ring (drawn by a renderer that is not here) and the camera fade, timed in game time.
using System;
using System.Collections;
using UnityEngine;

namespace VRStandardAssets.Utils
{
    public class VRInteractiveItem : MonoBehaviour
    {
        /// <summary>The code that the analytics reports for gazing at this item.</summary>
        public string EventCode;
        public event Action OnOver, OnOut, OnClick;

        public void Over() => OnOver?.Invoke();
        public void Out() => OnOut?.Invoke();
        public void Click() => OnClick?.Invoke();
    }

    public class SelectionRadial : MonoBehaviour
    {
        public void Show() { }
        public void Hide() { }
    }

    public class VRCameraFade : MonoBehaviour
    {
        public float m_FadeDuration = 0.5f;
        public bool IsFading { get; private set; }

        public IEnumerator BeginFadeOut(bool fadeAudio)
        {
            IsFading = true;
            yield return new WaitForSeconds(m_FadeDuration);
            IsFading = false;
        }
    }
}

using System;
using System.Collections;
using VRStandardAssets.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Burger.Main
{

    /// <summary>
    /// Loads m_SceneToLoad when the player clicks while gazing at this item, after playing
    /// m_StartSE and fading the camera out.
    /// </summary>
    public class SceneLoadScript : MonoBehaviour
    {

        public string m_SceneToLoad;
        public VRCameraFade m_CameraFade;
        public VRInteractiveItem m_InteractiveItem;
        public AudioClip m_StartSE;
        public AudioSource audioSource;                      // Used to play the sounds
        private bool m_GazeOver;


        public event Action<SceneLoadScript> OnButtonSelected;      // This event is triggered when the selection of the button has finished.


        private void OnEnable()
        {
            m_InteractiveItem.OnOver += HandleOver;
            m_InteractiveItem.OnOut += HandleOut;
            m_InteractiveItem.OnClick += HandleSelectionComplete;
        }
        private void OnDisable()
        {
            m_InteractiveItem.OnOver -= HandleOver;
            m_InteractiveItem.OnOut -= HandleOut;
            m_InteractiveItem.OnClick -= HandleSelectionComplete;
        }

        private void HandleOver()
        {
            // The gaze flag comes from GameController, so this item's hover state follows whatever
            // that method returns.
            m_GazeOver = GameController.HandleOver();
        }


        private void HandleOut()
        {
            m_GazeOver = GameController.HandleOut();
        }


        private void HandleSelectionComplete()
        {
            // If the user is looking at the rendering of the scene when the button is pressed then activate it.
            if (m_GazeOver)
            {
                // Runs as a coroutine so the scene load can wait for the fade to finish.
                StartCoroutine(ActivateButton());
            }
        }

        private IEnumerator ActivateButton()
        {
            // If the camera is already fading, ignore.
            if (m_CameraFade.IsFading)
            {
                // Clicks during a fade are dropped, so a second click cannot start a second fade
                // or load.
                yield break;
            }


            // If anything is subscribed to the OnButtonSelected event, call it.
            if (OnButtonSelected != null)
                OnButtonSelected(this);

            // 起動音出力
            audioSource.PlayOneShot(m_StartSE);

            // The scene is loaded only after the fade-out coroutine completes, so the load never
            // cuts the fade short.
            yield return StartCoroutine(m_CameraFade.BeginFadeOut(true));

            // Load the given scene.
            SceneManager.LoadScene(m_SceneToLoad);
        }
    }
}

using System;
using VRStandardAssets.Utils;
using UnityEngine;

namespace Burger.Main
{
    /// <summary>
    /// Click handler for the burger; when gazed at and clicked it tells the parent's
    /// VRRecipeController to add the next topping.
    /// </summary>
    public class VRDressController : MonoBehaviour
    {
        public VRInteractiveItem m_InteractiveItem;             // Reference to the VRInteractiveItem on this object.

        private VRRecipeController BurgerRecipe;
        public bool m_VansTopFlag;

        // 置く音
        public AudioClip m_PutSE;
        AudioSource audioSource;

        private bool m_GazeOver;                                // Whether the user is looking at the VRInteractiveItem currently.



        public event Action<VRDressController> OnButtonSelected;                     // This event is triggered when a button has been selected.

        void Start()
        {
            // Requires the parent object to carry a VRRecipeController, otherwise SetDress later
            // fails.
            BurgerRecipe = transform.parent.gameObject.GetComponent<VRRecipeController>();
            audioSource = GetComponent<AudioSource>();

        }

        void OnCollisionEnter()
        {

            // Plays the put sound on every collision, with no check of what was hit.
            audioSource.PlayOneShot(m_PutSE);

        }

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
            m_GazeOver = GameController.HandleOver();
        }

        private void HandleOut()
        {
            m_GazeOver = GameController.HandleOut();
        }


        private void HandleSelectionComplete()
        {
            // If the user is looking at this object when the button is pressed then activate it.
            if (m_GazeOver)
            {
                ActivateButton();

            }
        }

        private void ActivateButton()
        {
            // If anything is subscribed to the OnButtonSelected event, call it.
            if (OnButtonSelected != null)
                OnButtonSelected(this);

            // Runs after the event so subscribers see the click before the recipe changes.
            BurgerRecipe.SetDress();

        }
    }
}

/*
 * MonoBehaviour on the tutorial hand that drives its Animator. Awake puts both animation layers
 * into the hide state, and the two setters change the hand-visible and touch-point-visible bool
 * parameters.
 */
using UnityEngine;


namespace Calnerex.PlayMaker.Actions
{

    public class TutorialHandScript : MonoBehaviour
    {
        private Animator _animator;
        /// <summary>
        /// The parameter name is hashed once for all instances, so SetTouchPointVisible avoids a
        /// string lookup on each call.
        /// </summary>
        private static readonly int _strHashTouchPointVisible = Animator.StringToHash("TouchPointVisible");


        protected void Awake()
        {
            _animator = GetComponent<Animator>();
            // Layer 0 starts the hide state at normalized time 0.6, and layer 1 below starts it at
            // 0.9.
            _animator.Play(Constants.strHashHide, 0, 0.6f);
            _animator = GetComponent<Animator>();
            _animator.Play(Constants.strHashHide, 1, 0.9f);
        }

        public void SetHandVisible(bool visible)
        {
            _animator.SetBool(Constants.strHashVisible, visible);
        }

        public void SetTouchPointVisible(bool touchPointVisible)
        {
            _animator.SetBool(_strHashTouchPointVisible, touchPointVisible);
        }
    }
}

/*
 * Animates a button-like object between an up pose and a down pose, and raises OnDown and OnUp
 * with its ID as a press moves through a state machine. Input arrives only as flags set by Down,
 * Up and Leave. Update uses these flags once per frame and can pass through short timed
 * GOING_DOWN, GOING_UP and LEAVING states. ChangeState fires the events and sounds when DOWN or UP
 * is reached. After the state step, UpdateGraphicState moves GraphicContainer's local position,
 * scale and rotation toward the current state's pose at speeds fixed on the first frame. The
 * motion uses unscaled time, so it still runs while Time.timeScale is zero.
 */
using System;
using UnityEngine;

using Ixrito.Core;

namespace Ixrito.UI
{
    public class Touch : MonoBehaviour
    {
        enum STATE
        {
            LIMBO,
            LEAVING,
            GOING_UP,
            UP,
            GOING_DOWN,
            DOWN
        }

        public bool StateDelay = true;
        [SerializeField]
        private STATE _state;
        /// <summary>
        /// Length of each timed intermediate state, in unscaled seconds.
        /// </summary>
        private float _stateDelayTime = 0.05f;

        /// <summary>
        /// Request flags set by the public Down, Up and Leave methods and cleared by Update;
        /// several can be pending at once.
        /// </summary>
        private bool _up;
        private bool _down;
        private bool _leave;
        private float _timeToChangeState;

        public Vector3 UpScale = Vector3.one;
        public Vector3 DownScale = Vector3.one;
        /// <summary>
        /// Each margin is a dead band: an axis closer than this to its target is left unchanged,
        /// not moved or snapped.
        /// </summary>
        private float _scaleMargin = 0.01f;
        /// <summary>
        /// Speeds are in units per unscaled second. They are set once in the LIMBO step so that the
        /// largest axis change takes the matching time below.
        /// </summary>
        private float _scaleSpeed;
        private float _scaleTime = 0.04f;

        public Vector3 UpRotation = Vector3.zero;
        public Vector3 DownRotation = Vector3.zero;
        private float _rotationMargin = 0.01f;
        private float _rotationSpeed;
        private float _rotationTime = 0.08f;

        public Vector3 UpTranslation = Vector3.zero;
        public Vector3 DownTranslation = Vector3.zero;
        private float _translationMargin = 0.01f;
        private float _translationSpeed;
        private float _translationTime = 0.08f;

        public int ID;
        /// <summary>
        /// Sound indices passed to SoundManager.PlaySound; a negative value plays nothing.
        /// </summary>
        public int DownSound = -1;
        public int UpSound = -1;
        public Transform GraphicContainer;
        public event Action<int> OnDown;
        public event Action<int> OnUp;

        void Update()
        { 
            switch(_state)
            {
                // First frame only: speeds are computed from the inspector poses and the graphic
                // snaps to the up rotation and scale before any input is handled. Later edits to
                // the poses do not change the speeds.
                case STATE.LIMBO:

                    SetTranslationSpeed();
                    SetScaleSpeed();
                    SetRotationSpeed();
                    SetGraphicState(STATE.UP);
                    _state = STATE.UP;

                    break;

                case STATE.LEAVING:
                case STATE.GOING_UP:

                    // A new press during a timed release goes back to GOING_DOWN with a fresh
                    // timer, which has the same effect as ChangeState(GOING_DOWN). Otherwise, when
                    // the timer runs out, ChangeState(UP) fires OnUp only when coming from
                    // GOING_UP; from LEAVING only the up sound plays.
                    if(_down)
                    {
                        _down = false;
                        _timeToChangeState = Time.unscaledTime + _stateDelayTime;
                        _state = STATE.GOING_DOWN;
                    }
                    else if(Time.unscaledTime >= _timeToChangeState)
                        ChangeState(STATE.UP);
                    
                    break;

                case STATE.UP:

                    if(_down)
                    {
                        _down = false;

                        // With StateDelay, a press waits _stateDelayTime in GOING_DOWN before
                        // OnDown fires. A release within that window goes through GOING_UP to UP,
                        // so OnUp fires with no OnDown before it.
                        if(StateDelay)
                            ChangeState(STATE.GOING_DOWN);
                        else
                            ChangeState(STATE.DOWN);
                    }
                    else if(_up || _leave)
                    {
                        // A release or leave while already up has nothing to act on, so the stale
                        // flags are dropped.
                        _up = false;
                        _leave = false;
                    }

                    break;

                case STATE.GOING_DOWN:

                    // Leave is checked first, so when leave and up are both pending the press ends
                    // through LEAVING with no OnUp.
                    if(_leave)
                    {
                        _leave = false;
                        ChangeState(STATE.LEAVING);
                    }
                    else if(_up)
                    {
                        _up = false;
                        ChangeState(STATE.GOING_UP);  
                    }
                    else if(Time.unscaledTime >= _timeToChangeState)
                        ChangeState(STATE.DOWN);

                    break;

                case STATE.DOWN:

                    if(_up || _leave)
                    {
                        // Up wins over leave when both are pending.
                        if(StateDelay)
                        {
                            if(_up)
                                ChangeState(STATE.GOING_UP);
                            else
                                ChangeState(STATE.LEAVING);
                        }
                        else
                            ChangeState(STATE.UP);

                        // Runs after ChangeState, so without StateDelay a pending leave still
                        // suppresses OnUp. All flags are then cleared, including a press that
                        // arrived in the same frame.
                        ResetEventFlags();
                    }

                    break;
            }
            UpdateGraphicState();
        }

        private void ResetEventFlags()
        {
            _up = false;
            _leave = false;
            _down = false;
        }

        private void SetTranslationSpeed()
        {
            Vector3 distance = UpTranslation - DownTranslation;

            distance.x = Mathf.Abs(distance.x);
            distance.y = Mathf.Abs(distance.y);
            distance.z = Mathf.Abs(distance.z);

            float maxDistance = Mathf.Max(distance.x, distance.y);
            maxDistance = Mathf.Max(maxDistance, distance.z);

            _translationSpeed = maxDistance / _translationTime;
        }

        /// <summary>
        /// Example: UpScale 1 and DownScale 0.9 on every axis give 0.1 / 0.04 = 2.5 scale units per
        /// second.
        /// </summary>
        private void SetScaleSpeed()
        {
            Vector3 distance = UpScale - DownScale;

            distance.x = Mathf.Abs(distance.x);
            distance.y = Mathf.Abs(distance.y);
            distance.z = Mathf.Abs(distance.z);

            float maxDistance = Mathf.Max(distance.x, distance.y);
            maxDistance = Mathf.Max(maxDistance, distance.z);

            _scaleSpeed = maxDistance / _scaleTime;
        }

        private void SetRotationSpeed()
        {
            Vector3 distance;
            // DeltaAngle measures the shortest way round, so 350 and 10 are 20 degrees apart, not
            // 340.
            distance.x = Mathf.Abs(Mathf.DeltaAngle(UpRotation.x, DownRotation.x));
            distance.y = Mathf.Abs(Mathf.DeltaAngle(UpRotation.y, DownRotation.y));
            distance.z = Mathf.Abs(Mathf.DeltaAngle(UpRotation.z, DownRotation.z));

            float maxDistance = Mathf.Max(distance.x,distance.y);
            maxDistance = Mathf.Max(maxDistance, distance.z);

            _rotationSpeed = maxDistance / _rotationTime;             
        }

        void OnEnable()
        {
            // Skipped before the first Update so the LIMBO setup still runs. After that,
            // re-enabling drops pending input and snaps to the up rotation and scale, leaving
            // position to UpdateGraphicState.
            if(_state != STATE.LIMBO)
            {
                _state = STATE.UP;
                ResetEventFlags();
                SetGraphicState(_state);
            }
        }

        private void UpdateGraphicState()
        {
            Vector3 rotation = GraphicContainer.localEulerAngles;
            Vector3 scale = GraphicContainer.localScale;
            Vector3 final = GraphicContainer.localPosition;
            Vector3 targetRotation;
            Vector3 targetScale;
            Vector3 targetTranslation;

            // GOING_DOWN already heads for the down pose, so the graphic moves during the delay;
            // GOING_UP and LEAVING head back up.
            if(_state == STATE.DOWN || _state == STATE.GOING_DOWN)
            {
                targetRotation = DownRotation;
                targetScale = DownScale;
                targetTranslation = DownTranslation;
            }
            else
            {
                targetRotation = UpRotation;
                targetScale = UpScale;
                targetTranslation = UpTranslation;
            }

            final.x = TranslateTo(final.x, targetTranslation.x);
            final.y = TranslateTo(final.y, targetTranslation.y);
            final.z = TranslateTo(final.z, targetTranslation.z);

            scale.x = ScaleTo(scale.x, targetScale.x);
            scale.y = ScaleTo(scale.y, targetScale.y);
            scale.z = ScaleTo(scale.z, targetScale.z);

            // The stepped angles are written back into targetRotation, which from here on holds
            // the new rotation rather than the target.
            targetRotation.x = RotateTo(rotation.x, targetRotation.x);
            targetRotation.y = RotateTo(rotation.y, targetRotation.y);
            targetRotation.z = RotateTo(rotation.z, targetRotation.z);

            GraphicContainer.localPosition = final;
            GraphicContainer.localScale = scale;
            GraphicContainer.localEulerAngles = targetRotation;
        }

        /// <summary>
        /// Steps current toward target by speed times unscaled frame time and stops exactly on
        /// target instead of overshooting. Example: speed 2.5 with a 0.016 s frame moves 0.04 per
        /// frame.
        /// </summary>
        private float TranslateTo(float current, float target)
        {
            float distance = target - current;
            float time;

            if(distance > _translationMargin) 
            {
                time = Time.unscaledDeltaTime * _translationSpeed;

                if(current + time <= target)
                {
                    current += time;
                }
                else
                {
                    current = target;
                }
            }
            else if(distance < -_translationMargin) 
            {
                time = Time.unscaledDeltaTime * _translationSpeed;

                if(current - time >= target)
                {
                    current -= time;
                }
                else
                {
                    current = target;
                }                                    
            }

            return current;
        }

        private float RotateTo(float src, float trg)
        {         
            // Signed shortest-path difference, so the sign picks the direction of travel the short
            // way round.
            float distance = Mathf.DeltaAngle(src, trg);
            float time;

            if(distance > _rotationMargin) 
            {
                time = _rotationSpeed * Time.unscaledDeltaTime;

                if(src + time <= trg)
                {
                    src += time;
                }
                else
                {
                    src = trg;
                }
            }
            else if(distance < -_rotationMargin) 
            {
                time = _rotationSpeed * Time.unscaledDeltaTime;

                if(src - time >= trg)
                {
                    src -= time;
                }
                else
                {
                    src = trg;
                }                                    
            }

            return src;
        }

        private float ScaleTo(float currentScale, float targetScale)
        {
            float distance = targetScale - currentScale;
            float time;
            if(distance > _scaleMargin) 
            {
                time = Time.unscaledDeltaTime * _scaleSpeed;

                if(currentScale + time <= targetScale)
                {
                    currentScale += time;
                }
                else
                {
                    currentScale = targetScale;
                }
            }
            else if(distance < -_scaleMargin) 
            {
                time = Time.unscaledDeltaTime * _scaleSpeed;

                if(currentScale - time >= targetScale)
                {
                    currentScale -= time;
                }
                else
                {
                    currentScale = targetScale;
                }                                    
            }

            return currentScale;
        }

        /// <summary>
        /// Handles only UP and DOWN and sets only rotation and scale; translation is left to the
        /// per-frame stepping.
        /// </summary>
        private void SetGraphicState( STATE state)
        {
            if(GraphicContainer != null)
            {
                switch(state)
                {
                    case STATE.UP:
                        GraphicContainer.localRotation = Quaternion.Euler(UpRotation);
                        GraphicContainer.localScale = UpScale;
                        break;
                    case STATE.DOWN:
                        GraphicContainer.localRotation = Quaternion.Euler(DownRotation);
                        GraphicContainer.localScale = DownScale;
                        break;
                }
            }
        }

        private void ChangeState(STATE newState)
        {
            switch(newState)
            {
                case STATE.LEAVING:
                case STATE.GOING_UP:
                case STATE.GOING_DOWN:
                    _timeToChangeState = Time.unscaledTime + _stateDelayTime;
                    break;

                case STATE.DOWN:
                    if(OnDown != null)
                        OnDown(ID);

                    if(DownSound >= 0)
                        SoundManager.PlaySound(DownSound, false);
          
                    break;

                case STATE.UP:
                    // OnUp is held back when the release follows LEAVING or a leave request is
                    // still pending, so a press that ends by leaving raises no OnUp, although the
                    // up sound still plays.
                    if(_state != STATE.LEAVING) 
                        if(OnUp != null)
                            if(!_leave)
                                OnUp(ID);

                    if(UpSound >= 0)
                        SoundManager.PlaySound(UpSound, false);

                    break;
            }

            _state = newState;

            return;
        }

        public void Down()
        {
            _down = true;
        }

        public void Up()
        {
            _up = true; 
        }

        public void Leave()
        {
            _leave = true;
        }

        /// <summary>
        /// Counts GOING_DOWN as down, so with StateDelay this turns true as soon as the press is
        /// seen, before OnDown fires.
        /// </summary>
        public bool IsDown()
        {
            return _state == STATE.DOWN || _state == STATE.GOING_DOWN;
        }
    }
}

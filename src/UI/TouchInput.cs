/*
 * Turns mouse input or single-finger touch input into Down, Up and Leave calls on Touch components
 * hit by a ray from the assigned camera. Each frame it reduces the raw input to down, up and leave
 * flags. On down it raycasts to find and remember the pressed Touch; on up it raycasts to release
 * whatever Touch is under the pointer. It sends Leave to the remembered Touch when the release
 * happens elsewhere or the finger is lost, so only one press is tracked at a time.
 */
using UnityEngine;
namespace Ixrito.UI
{
    public class TouchInput : MonoBehaviour
    {
        enum PLATFORM
        {
            NONE = -1,
            MOBILE,
            PC
        }

        [SerializeField]
        private Camera _camera;
        /// <summary>
        /// Finger tracked on mobile; -1 means none.
        /// </summary>
        private int _fingerID = -1;
        /// <summary>
        /// The Touch that received the last Down, and the only one that can be sent Leave.
        /// </summary>
        private Touch _lastDown;
        private PLATFORM _platform = PLATFORM.NONE;

        void Update()
        {
            RaycastHit hit;
            Ray ray;
            Touch touch;

            int fingerID;
            bool down = false, up = false;
            Vector3 inputPos = Vector3.zero;
            bool leave = false;

            // Decided once on the first frame: Android and iPhone players use touches, and every
            // other platform uses the mouse.
            if(_platform == PLATFORM.NONE)
            {
                if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                    _platform = PLATFORM.MOBILE;
                else
                    _platform = PLATFORM.PC;
            }

            if(_platform == PLATFORM.MOBILE)
            {
                if(Input.touchCount > 0)
                {
                    // Fully qualified because Touch in this namespace is the component class.
                    UnityEngine.Touch rawTouch = Input.GetTouch(0);
                    fingerID = rawTouch.fingerId;

                    // With no finger tracked, the touch at index 0 is adopted. A touch already
                    // ending when first seen counts as a release rather than a press.
                    if(_fingerID == -1)
                    {
                        _fingerID = fingerID;

                        if(rawTouch.phase == TouchPhase.Ended || rawTouch.phase == TouchPhase.Canceled)
                        {
                            down = false;
                            up = true;
                        }
                        else
                        {
                            down = true;
                            up = false;
                        }

                        inputPos = rawTouch.position;
                    }
                    else if(_fingerID == fingerID )
                    {
                        // Moves of the tracked finger produce nothing. Its release counts as up
                        // only when it is the last touch, otherwise as leave; a different finger
                        // at index 0 also counts as leave.
                        if(rawTouch.phase == TouchPhase.Ended || rawTouch.phase == TouchPhase.Canceled)
                        {
                            if(Input.touchCount == 1)
                            {
                                down = false;
                                up = true;
                                inputPos = rawTouch.position;
                                _fingerID = -1;
                            }
                            else
                                leave = true;
                        }
                    }
                    else if(_fingerID != fingerID)
                        leave = true;
                }
                else
                {   
                    // All fingers gone without a seen release cancels the tracked press.
                    if(_fingerID != -1)
                        leave = true;
                }
            }
            else if(_platform == PLATFORM.PC)
            {
                if(Input.GetMouseButtonDown(0))
                {
                    down = true;
                    up = false;
                    inputPos = Input.mousePosition;
                }
                else if(Input.GetMouseButtonUp(0))
                {
                    down = false;
                    up = true;
                    inputPos = Input.mousePosition;
                }
            }

            if(down)
            {
                ray = _camera.ScreenPointToRay(inputPos);

                // The camera's culling mask serves as the raycast layer mask, so only layers this
                // camera renders can be hit; a miss clears _lastDown.
                if(Physics.Raycast(ray, out hit, Mathf.Infinity, _camera.cullingMask))
                {
                    _lastDown = hit.transform.gameObject.GetComponent<Touch>();
                    
                    if(_lastDown != null)
                        _lastDown.Down();
                }
                else
                    _lastDown = null;
            }
            else if(up)
            {
                ray = _camera.ScreenPointToRay(inputPos);

                if(Physics.Raycast(ray, out hit, Mathf.Infinity, _camera.cullingMask))
                {
                    touch = hit.transform.gameObject.GetComponent<Touch>();

                    // Up goes to any Touch under the pointer, even one that was never pressed. The
                    // pressed one gets Leave if a different Touch is hit or nothing is hit.
                    if(touch != _lastDown && _lastDown != null)
                        leave = true;

                    if(touch != null)
                        touch.Up();
                }
                else if(_lastDown != null)
                    leave = true;
            }

            if(leave && _lastDown != null)
            {
                _lastDown.Leave();
                _lastDown = null;
            }

            // Clearing the finger lets the next touch be adopted fresh.
            if(leave)
                _fingerID = -1;
        }
    }
}

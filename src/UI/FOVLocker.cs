/*
 * Sets a perspective camera's vertical field of view so the horizontal view matches what
 * DesiredFOV gives at the desired aspect ratio. It runs once in Start and every frame when
 * Continuous is set.
 */
using UnityEngine;

namespace Ixrito.UI
{
    public class FOVLocker : MonoBehaviour
    {
        [SerializeField]
        private Camera _camera = null;
        public int DesiredAspectWidth;
        public int DesiredAspectHeight;
        public float DesiredFOV;
        public bool AllowSmallerFOV;
        public bool Continuous = false;
        private float _newFOV;

        private void Lock()
        {
            // HFOV = 2 * arctan( (ASPECT WIDTH/ASPECT HEIGHT) * tan(VFOV / 2) ) | VFOV = DESIRED FOV.

            float w = (float) DesiredAspectWidth/(_camera.aspect * DesiredAspectHeight);
            // DesiredFOV/360*PI is half the angle in radians, and /PI*360 doubles the result back
            // to degrees. Example: a 16:9 target on a 4:3 camera with DesiredFOV 60 gives w ≈
            // 1.333 and a result near 75.2.
            _newFOV = Mathf.Atan(w * Mathf.Tan((DesiredFOV / 360.0f) * Mathf.PI )) / Mathf.PI * 360.0f;

            // Compared with the camera's current field of view, not with DesiredFOV; a narrower
            // result is applied only when AllowSmallerFOV is set.
            if(_newFOV < _camera.fieldOfView)
            {
                if(AllowSmallerFOV)
                    _camera.fieldOfView = _newFOV;
                else
                    _camera.fieldOfView = DesiredFOV;                         
            }
            else
                _camera.fieldOfView = _newFOV;                        
        }
        private void Start()
        { 
            Lock();
        }

        private void Update()
        {
            if(Continuous)
                Lock();
        }
    }
}

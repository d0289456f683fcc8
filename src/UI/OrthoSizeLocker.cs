/*
 * Scales an orthographic camera's size by the ratio of desired aspect to actual aspect, keeping
 * the horizontal extent that DesiredSize gives at the desired ratio. It runs once in Start and
 * every frame when Continuous is set.
 */
using UnityEngine;

namespace Ixrito.UI
{
    public class OrthoSizeLocker : MonoBehaviour
    {
        [SerializeField]
        private Camera _camera = null;
        public int DesiredAspectWidth;
        public int DesiredAspectHeight;
        public float DesiredSize;
        public bool Continuous = false;
        public bool AllowSmallerSize;
        private float _newSize;
        
        private void Lock()
        {
            // The cast avoids integer division of the two ratio parts. Example: DesiredSize 5 at
            // 16:9 on a 4:3 camera gives 5 × 1.778 / 1.333 ≈ 6.67.
            float w = (float) DesiredAspectWidth/DesiredAspectHeight;
            _newSize = (DesiredSize * w) / _camera.aspect;

            // A result smaller than the current size falls back to DesiredSize unless
            // AllowSmallerSize is set.
            if(_newSize < _camera.orthographicSize)
            {
                if(AllowSmallerSize)
                    _camera.orthographicSize = _newSize;
                else
                    _camera.orthographicSize = DesiredSize;                
            }
            else
                _camera.orthographicSize = _newSize;            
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

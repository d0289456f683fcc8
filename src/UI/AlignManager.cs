/*
 * Polls a list of cameras every frame and raises the static CameraChanged action when any camera's
 * pixel size, orthographic size or aspect differs from the values last recorded. The component
 * waits in LIMBO until CameraList holds at least one camera and takes a snapshot of all four
 * values per camera. In READY it compares against that snapshot each frame and refreshes it.
 * Subscribers such as AlignToCamera attach to the shared static action, so one manager notifies
 * every subscriber in the scene.
 */
using System;
using UnityEngine;

namespace Ixrito.UI
{
    public class AlignManager : MonoBehaviour
    {
        /// <summary>
        /// Static, so subscribers need no reference to a manager instance, and every AlignManager
        /// invokes the same delegate.
        /// </summary>
        public static Action CameraChanged;

        public Camera[] CameraList;
        enum STATE
        {
            LIMBO,
            READY
        }
        /// <summary>
        /// Camera count captured at initialisation; CheckForChange loops over this count, not over
        /// CameraList's current length.
        /// </summary>
        private int _total;
        /// <summary>
        /// Per-camera snapshots indexed like CameraList, each with _total entries.
        /// </summary>
        private int[] _cameraWidthLastAlign;
        private int[] _cameraHeightLastAlign;
        private float[] _lastOrthoSize;
        private float[] _lastAspect;
        private STATE _state;

        private void Start()
        {

        }

        private void Update()
        {
            switch(_state)
            {
                case STATE.LIMBO:
                    // Retried every frame until a non-empty list is assigned; until then the state
                    // stays LIMBO.
                    if(InitCameraList())
                    {
                        _state = STATE.READY;
                    }
                    break;
                case STATE.READY:
                    // Fires at most once per frame, however many cameras changed.
                    if(CheckForChange())
                    {
                        if(CameraChanged != null)
                            CameraChanged();
                    }
                    break;
            }
        }

        private bool InitCameraList()
        {
            bool ret = false;

            if(CameraList != null)
            {
                _total = CameraList.Length;

                if(_total > 0)
                {
                    _cameraWidthLastAlign = new int[_total];
                    _cameraHeightLastAlign = new int[_total];
                    _lastOrthoSize = new float[_total];
                    _lastAspect = new float[_total];

                    for(int i=0;i<_total;i++)
                    {
                        _cameraWidthLastAlign[i] = CameraList[i].pixelWidth;
                        _cameraHeightLastAlign[i] = CameraList[i].pixelHeight;
                        _lastOrthoSize[i] = CameraList[i].orthographicSize;
                        _lastAspect[i] = CameraList[i].aspect;
                    }

                    ret = true;
                }
            }

            return ret;
        }

        private bool CheckForChange()
        {
            bool ret = false;

            int currentWidth, currentHeight;
            float currentSize, currentAspect;

            for(int i=0;i<_total;i++)
            {
                currentWidth = CameraList[i].pixelWidth;
                currentHeight = CameraList[i].pixelHeight;
                currentSize = CameraList[i].orthographicSize;
                currentAspect = CameraList[i].aspect;

                // Exact float comparison, so any change to orthographic size or aspect, however
                // small, counts.
                if(_cameraWidthLastAlign[i] != currentWidth || _cameraHeightLastAlign[i] != currentHeight || _lastOrthoSize[i] != currentSize || _lastAspect[i] != currentAspect)
                {
                    // The snapshot is refreshed and the loop continues, so every changed camera is
                    // recorded this frame and does not fire again next frame.
                    _cameraWidthLastAlign[i] = currentWidth;
                    _cameraHeightLastAlign[i] = currentHeight;
                    _lastOrthoSize[i] = currentSize;
                    _lastAspect[i] = currentAspect;

                    ret = true;
                }
            }

            return ret;
        }        
    }
}

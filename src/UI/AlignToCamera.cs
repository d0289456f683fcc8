/*
 * Places a container object at a screen point given in viewport fractions, optionally offset so
 * that an edge of a sprite anchor, rather than its centre, sits on that point. Align runs once in
 * Start, again on the first Update after AlignManager.CameraChanged fires, and every frame when
 * Continuous is set. The event handler only raises a flag, so the realignment happens in this
 * component's own Update rather than inside the manager's invocation.
 */
using UnityEngine;

namespace Ixrito.UI
{
    public class AlignToCamera : MonoBehaviour
    {
        public enum ALIGN_HORIZONTAL
        {
            LEFT,
            RIGHT,
            CENTER,
            NONE
        }
        public enum ALIGN_VERTICAL
        {
            TOP,
            BOTTOM,
            CENTER,
            NONE
        }
        public enum DEPTH_AXIS
        {
            X,
            Y,
            Z
        }

        public Camera AlignCamera;
        [SerializeField]
        private GameObject _container;
        public ALIGN_HORIZONTAL HorizontalAlignment = ALIGN_HORIZONTAL.CENTER;
        public ALIGN_VERTICAL VerticalAlignment = ALIGN_VERTICAL.CENTER;
        /// <summary>
        /// Used directly as viewport coordinates: 0 is the left or bottom edge and 1 is the right
        /// or top edge.
        /// </summary>
        public float ScreenXPercentage;
        public float ScreenYPercentage;
        public SpriteRenderer AlignmentAnchor = null;
        public DEPTH_AXIS DepthAxis = DEPTH_AXIS.Z;
        public bool Continuous = false;

        private bool _reAlign;
        private Vector3 _viewPortPos = Vector3.zero;

        private void Start()
        {
            // Subscribes to a static delegate; the matching removal in OnDestroy stops the static
            // list from keeping a destroyed component.
            AlignManager.CameraChanged += OnCameraChanged;
            Align();
        }

        void OnDestroy()
        {
            AlignManager.CameraChanged -= OnCameraChanged;
        }

        private void Update()
        {
            if(Continuous || _reAlign)
            {
                _reAlign = false;
                Align();
            }
        }

        public void Align()
        {
            // Does nothing until both the camera and the container are assigned.
            if(AlignCamera != null && _container != null)
            {
                _viewPortPos.x = ScreenXPercentage;
                _viewPortPos.y = ScreenYPercentage;

                // ViewportToWorldPoint reads z as distance from the camera. Here it is the
                // absolute gap between camera and container on the chosen world axis, so when
                // DepthAxis matches the camera's view axis the container keeps its depth.
                switch(DepthAxis)
                {
                    case DEPTH_AXIS.X:
                        _viewPortPos.z = Mathf.Abs(AlignCamera.transform.position.x - _container.transform.position.x);
                        break;
                    case DEPTH_AXIS.Y:
                        _viewPortPos.z = Mathf.Abs(AlignCamera.transform.position.y - _container.transform.position.y);
                        break;
                    case DEPTH_AXIS.Z:
                        _viewPortPos.z = Mathf.Abs(AlignCamera.transform.position.z - _container.transform.position.z);
                        break;
                }
                
				// Without an anchor both corners are zero, giving zero width and height, so LEFT,
				// RIGHT, TOP and BOTTOM all put the container's position on the point itself.
				Vector3 anchorBottomLeft = AlignmentAnchor != null ? AlignCamera.WorldToViewportPoint(AlignmentAnchor.bounds.min) : Vector3.zero;
				Vector3 anchorTopRight = AlignmentAnchor != null ? AlignCamera.WorldToViewportPoint(AlignmentAnchor.bounds.max) : Vector3.zero;
				float anchorWidth = Mathf.Abs(anchorTopRight.x - anchorBottomLeft.x);
				float anchorHeight = Mathf.Abs(anchorTopRight.y - anchorBottomLeft.y);

                switch(HorizontalAlignment)
                {
                    case ALIGN_HORIZONTAL.LEFT:
						// Example: ScreenXPercentage 0 and an anchor 0.2 viewport units wide give
						// x = 0.1, so an anchor centred on the container has its left edge on the
						// screen edge.
						_viewPortPos.x += (anchorWidth / 2);
						break;
                    case ALIGN_HORIZONTAL.RIGHT:
						_viewPortPos.x -= (anchorWidth / 2);
						break;
                    case ALIGN_HORIZONTAL.CENTER:
                        break;
                }

                switch(VerticalAlignment)
                {
                    case ALIGN_VERTICAL.BOTTOM:
						_viewPortPos.y += (anchorHeight / 2);
						break;
                    case ALIGN_VERTICAL.TOP:
						_viewPortPos.y -= (anchorHeight / 2);
						break;
                    case ALIGN_VERTICAL.CENTER:
                        break;
                }

                Vector3 finalPos = AlignCamera.ViewportToWorldPoint(_viewPortPos);

                // NONE matches no offset case and then keeps the container's current world
                // coordinate on that axis, so only the other axis is aligned.
                if(HorizontalAlignment == ALIGN_HORIZONTAL.NONE)
                    finalPos.x = _container.transform.position.x;

                if(VerticalAlignment == ALIGN_VERTICAL.NONE)
                    finalPos.y = _container.transform.position.y;

                _container.transform.position = finalPos;
            }            
        }

        private void OnCameraChanged()
        {
            // Only flags the change; Update calls Align on its next run.
            _reAlign = true;
        }
    }


}

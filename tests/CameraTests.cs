/*
 * Checks the camera scripts against worked geometry: AlignToCamera placement on orthographic and
 * perspective cameras, AlignManager's change events, and how FOVLocker and OrthoSizeLocker keep a
 * 16:9 view of 60 degrees or size 5 across screen shapes. Each test builds its camera and scripts
 * in code, runs frames and compares positions or camera values within small tolerances.
 */
using System;
using Ixrito.UI;
using UnityEngine;
using Xunit;

namespace Ixrito.Tests
{
    public class CameraTests : SceneTests
    {
        // A 2 x 1 sprite at (3, 2, 0), aligned to the camera by its own sprite.
        private static AlignToCamera Aligned(Camera camera, AlignToCamera.ALIGN_HORIZONTAL horizontal, AlignToCamera.ALIGN_VERTICAL vertical, float x, float y)
        {
            // The container starts off-centre at (3, 2) so a NONE alignment is seen to leave it in
            // place.
            GameObject container = new GameObject("Container");
            container.transform.position = new Vector3(3.0f, 2.0f, 0.0f);
            AlignToCamera align = container.AddComponent<AlignToCamera>();
            align.AlignCamera = camera;
            Scene.Set(align, "_container", container);
            align.HorizontalAlignment = horizontal;
            align.VerticalAlignment = vertical;
            align.ScreenXPercentage = x;
            align.ScreenYPercentage = y;
            align.AlignmentAnchor = container.AddComponent<SpriteRenderer>();
            align.AlignmentAnchor.sprite = new Sprite(2.0f, 1.0f);
            return align;
        }

        private static void AssertAt(float x, float y, Component component)
        {
            Assert.Equal(x, component.transform.position.x, 0.001f);
            Assert.Equal(y, component.transform.position.y, 0.001f);
        }

        [Fact]
        public void AlignManagerRaisesCameraChangedOnlyWhenACameraChanges()
        {
            Camera camera = UICamera();
            camera.gameObject.AddComponent<AlignManager>().CameraList = new[] { camera };
            int changes = 0;
            Action changed = () => changes++;
            AlignManager.CameraChanged += changed;

            Run(3);
            int unchanged = changes;
            camera.orthographicSize = 6.0f;
            Run(1);
            int afterSize = changes;
            Screen.SetResolution(1440, 1080, true);
            Run(2);
            AlignManager.CameraChanged -= changed;

            // The first frames raise nothing, the size change one event, and the resolution change
            // exactly one more within two frames.
            Assert.Equal(new[] { 0, 1, 2 }, new[] { unchanged, afterSize, changes });
        }

        [Fact]
        public void AlignToCameraHoldsTheTopRightCornerOfAPerspectiveView()
        {
            GameObject cameraObject = new GameObject("Camera");
            cameraObject.transform.position = new Vector3(0.0f, 0.0f, -10.0f);
            Camera camera = cameraObject.AddComponent<Camera>();
            AlignToCamera align = Aligned(camera, AlignToCamera.ALIGN_HORIZONTAL.RIGHT, AlignToCamera.ALIGN_VERTICAL.TOP, 1.0f, 1.0f);
            align.Continuous = true;

            Run(1);
            // Ten units ahead the values fit a 60-degree view: half height 10·tan 30° = 5.7735,
            // less half the sprite's 1-unit height, gives 5.2735; half width 5.7735·16/9 = 10.264,
            // less 1, gives 9.264.
            AssertAt(9.264f, 5.2735f, align);
            // At 90 degrees the half height is 10, so 9.5 and 17.7778 − 1 = 16.7778; Continuous
            // makes the next frame pick this up.
            camera.fieldOfView = 90.0f;
            Run(1);
            AssertAt(16.7778f, 9.5f, align);
        }

        [Theory]
        [InlineData(AlignToCamera.ALIGN_HORIZONTAL.LEFT, AlignToCamera.ALIGN_VERTICAL.BOTTOM, -7.8889f, -4.5f)]
        [InlineData(AlignToCamera.ALIGN_HORIZONTAL.NONE, AlignToCamera.ALIGN_VERTICAL.NONE, 3.0f, 2.0f)]
        public void AlignToCameraMovesInByHalfTheAnchorOrKeepsItsPlace(AlignToCamera.ALIGN_HORIZONTAL horizontal, AlignToCamera.ALIGN_VERTICAL vertical, float x, float y)
        {
            // Size 5 at 16:9 gives half extents 8.8889 by 5; LEFT and BOTTOM at 0 move in by half
            // the anchor, −8.8889 + 1 and −5 + 0.5, while NONE keeps (3, 2).
            AlignToCamera align = Aligned(UICamera(), horizontal, vertical, 0.0f, 0.0f);
            Run(1);

            AssertAt(x, y, align);
        }

        [Fact]
        public void AlignToCameraWithoutAnAnchorPutsTheContainerAtThePoint()
        {
            AlignToCamera align = Aligned(UICamera(), AlignToCamera.ALIGN_HORIZONTAL.LEFT, AlignToCamera.ALIGN_VERTICAL.BOTTOM, 0.0f, 0.0f);
            // With no anchor nothing is added, so the container lands on the corner itself.
            align.AlignmentAnchor = null;
            Run(1);

            AssertAt(-8.8889f, -5.0f, align);
        }

        [Fact]
        public void AlignToCameraRealignsWhenAlignManagerSeesAChange()
        {
            Camera camera = UICamera();
            camera.gameObject.AddComponent<AlignManager>().CameraList = new[] { camera };
            AlignToCamera align = Aligned(camera, AlignToCamera.ALIGN_HORIZONTAL.RIGHT, AlignToCamera.ALIGN_VERTICAL.TOP, 1.0f, 1.0f);
            // Two frames per step: 7.8889 and 4.5 are the size-5 corner less half the sprite, and
            // size 10 gives 17.7778 − 1 and 10 − 0.5.
            Run(2);
            AssertAt(7.8889f, 4.5f, align);

            camera.orthographicSize = 10.0f;
            Run(2);
            AssertAt(16.7778f, 9.5f, align);
        }

        private static Camera FOVLocked(bool allowSmaller)
        {
            Camera camera = new GameObject("Camera").AddComponent<Camera>();
            FOVLocker locker = camera.gameObject.AddComponent<FOVLocker>();
            Scene.Set(locker, "_camera", camera);
            locker.DesiredAspectWidth = 16;
            locker.DesiredAspectHeight = 9;
            locker.DesiredFOV = 60.0f;
            locker.AllowSmallerFOV = allowSmaller;
            locker.Continuous = true;
            return camera;
        }

        private static Camera SizeLocked(bool allowSmaller)
        {
            Camera camera = UICamera();
            OrthoSizeLocker locker = camera.gameObject.AddComponent<OrthoSizeLocker>();
            Scene.Set(locker, "_camera", camera);
            locker.DesiredAspectWidth = 16;
            locker.DesiredAspectHeight = 9;
            locker.DesiredSize = 5.0f;
            locker.AllowSmallerSize = allowSmaller;
            locker.Continuous = true;
            return camera;
        }

        [Fact]
        public void FOVLockerKeepsTheDesiredViewOnNarrowerScreens()
        {
            Screen.SetResolution(1440, 1080, true);
            Camera camera = FOVLocked(false);
            // At 4:3 the 16:9 horizontal view is kept: tan 30° · 16/9 = 1.0264, over 4/3 is
            // 0.7698, and 2·atan of that is 75.178 degrees; at 1:1 it is 2·atan 1.0264 = 91.493.
            Run(1);
            Assert.Equal(75.178f, camera.fieldOfView, 0.01f);

            Screen.SetResolution(1080, 1080, true);
            Run(1);
            Assert.Equal(91.493f, camera.fieldOfView, 0.01f);
        }

        [Theory]
        [InlineData(false, 60.0f)]
        [InlineData(true, 46.826f)]
        public void FOVLockerNarrowsOnAWiderScreenOnlyWhenAllowed(bool allowSmaller, float fieldOfView)
        {
            // At 2560 x 1080 the same width needs 2·atan(1.0264 / 2.3704) = 46.826 degrees, used
            // only with AllowSmallerFOV; otherwise 60 stays.
            Screen.SetResolution(2560, 1080, true);
            Camera camera = FOVLocked(allowSmaller);
            Run(1);

            Assert.Equal(fieldOfView, camera.fieldOfView, 0.01f);
        }

        [Fact]
        public void OrthoSizeLockerKeepsTheDesiredViewOnNarrowerScreens()
        {
            Screen.SetResolution(1440, 1080, true);
            Camera camera = SizeLocked(false);
            // Size scales by (16/9) / aspect: 5 · 1.7778 / 1.3333 = 6.6667 at 4:3, and 5 · 1.7778
            // = 8.8889 at 1:1.
            Run(1);
            Assert.Equal(6.6667f, camera.orthographicSize, 3);

            Screen.SetResolution(1080, 1080, true);
            Run(1);
            Assert.Equal(8.8889f, camera.orthographicSize, 3);
        }

        [Theory]
        [InlineData(false, 5.0f)]
        [InlineData(true, 3.75f)]
        public void OrthoSizeLockerShrinksOnAWiderScreenOnlyWhenAllowed(bool allowSmaller, float size)
        {
            // A wider screen would give 5 · 1.7778 / 2.3704 = 3.75, taken only with
            // AllowSmallerSize; otherwise the size stays 5.
            Screen.SetResolution(2560, 1080, true);
            Camera camera = SizeLocked(allowSmaller);
            Run(1);

            Assert.Equal(size, camera.orthographicSize, 3);
        }
    }
}

/*
 * Drives Touch, TouchInput, Quitter and SoundManager through the scene host: each test builds
 * objects with the SceneTests helpers, feeds mouse, touch or key input through Scene, runs frames
 * and checks the events and state that result. Key and mouse-button flags last one frame, since
 * Scene.Frame clears them, while the mouse position and the touch array persist until replaced.
 */
using System;
using System.Collections.Generic;
using Ixrito.Core;
using Ixrito.UI;
using UnityEngine;
using Xunit;
using Touch = Ixrito.UI.Touch;

namespace Ixrito.Tests
{
    public class ButtonTests : SceneTests
    {
        /// <summary>
        /// The middle of a 1920 x 1080 screen, where these tests hit a button built at the origin.
        /// </summary>
        private static readonly Vector3 Center = new Vector3(960.0f, 540.0f, 0.0f);

        /// <summary>
        /// A finger at the screen centre, so every phase lands on the button at the origin;
        /// fingerId tells two fingers apart.
        /// </summary>
        private static UnityEngine.Touch Finger(int id, TouchPhase phase)
        {
            return new UnityEngine.Touch { fingerId = id, phase = phase, position = new Vector2(960.0f, 540.0f) };
        }

        [Fact]
        public void QuitterAsksToQuitOnceOnEscape()
        {
            int quits = 0;
            Action quitting = () => quits++;
            Application.quitting += quitting;
            new GameObject("Quitter").AddComponent<Quitter>();

            // The first frame starts the Quitter with no key down; each PressKey lasts only the
            // next frame, so the second Escape is a fresh press that must not raise quitting
            // again.
            Run(1);
            Scene.PressKey(KeyCode.Escape);
            Run(1);
            Scene.PressKey(KeyCode.Escape);
            Run(1);
            Application.quitting -= quitting;

            Assert.Equal(1, quits);
        }

        [Fact]
        public void TouchInputClickPressesAndReleasesTheTouchUnderTheMouse()
        {
            UICamera();
            Touch touch = Button(Vector3.zero);
            List<int> downs = new List<int>(), ups = new List<int>();
            touch.OnDown += downs.Add;
            touch.OnUp += ups.Add;

            // The press flag clears after one frame but the mouse position stays, and OnDown is
            // expected within the six frames before the release.
            Scene.MouseButton(0, true, Center);
            Run(6);
            Assert.True(touch.IsDown());
            Scene.MouseButton(0, false, Center);
            Run(6);

            Assert.Equal(new[] { 7 }, downs);
            Assert.Equal(new[] { 7 }, ups);
            Assert.False(touch.IsDown());
        }

        [Theory]
        [InlineData(1500.0f, 540.0f)] // over another Touch
        [InlineData(960.0f, 100.0f)]  // over nothing
        public void TouchInputReleaseElsewhereLeavesThePressedTouch(float x, float y)
        {
            UICamera();
            Touch touch = Button(Vector3.zero);
            // A second button five units to the right gives the first InlineData case a Touch to
            // release over.
            Button(new Vector3(5.0f, 0.0f, 0.0f));
            int ups = 0;
            touch.OnUp += id => ups++;

            Scene.MouseButton(0, true, Center);
            Run(6);
            Scene.MouseButton(0, false, new Vector3(x, y, 0.0f));
            Run(6);

            // Releasing off the pressed Touch ends its press without OnUp, whether another Touch
            // or nothing is under the mouse.
            Assert.Equal(0, ups);
            Assert.False(touch.IsDown());
        }

        [Fact]
        public void TouchInputOnAndroidFollowsTheFirstFingerAndLeavesForASecond()
        {
            // Input here comes only through Scene.SetTouches; each set of finger states holds
            // until the next call replaces it.
            Application.platform = RuntimePlatform.Android;
            UICamera();
            Touch touch = Button(Vector3.zero);
            int ups = 0;
            touch.OnUp += id => ups++;

            Scene.SetTouches(Finger(0, TouchPhase.Ended)); // a tap within one frame
            Run(1);
            Scene.SetTouches();
            Run(1);
            Scene.SetTouches(Finger(0, TouchPhase.Began));
            Run(6);
            Assert.True(touch.IsDown());
            Scene.SetTouches(Finger(0, TouchPhase.Ended));
            Run(1);
            Scene.SetTouches();
            Run(6);
            // One OnUp in total covers both the single-frame tap and the longer press and release.
            Assert.Equal(1, ups);

            Scene.SetTouches(Finger(0, TouchPhase.Began));
            Run(1);
            // A second finger arriving while the first holds the button keeps it down, but ending
            // the first finger then leaves the button without OnUp.
            Scene.SetTouches(Finger(0, TouchPhase.Stationary), Finger(1, TouchPhase.Began));
            Run(6);
            Assert.True(touch.IsDown());
            Scene.SetTouches(Finger(0, TouchPhase.Ended), Finger(1, TouchPhase.Stationary));
            Run(6);
            Assert.Equal(1, ups);
            Assert.False(touch.IsDown());
        }

        [Fact]
        public void TouchInputMissesObjectsOutsideTheCullingMask()
        {
            // The mask clears bit 8 only, so the button put on layer 8 is excluded and the press
            // finds no Touch.
            UICamera().cullingMask = ~(1 << 8);
            Touch touch = Button(Vector3.zero);
            touch.gameObject.layer = 8;

            Scene.MouseButton(0, true, Center);
            Run(6);

            Assert.False(touch.IsDown());
        }

        [Fact]
        public void TouchMovesItsGraphicDownAndBackUp()
        {
            Touch touch = Button(Vector3.zero);
            touch.DownScale = new Vector3(0.8f, 0.8f, 1.0f);
            touch.DownRotation = new Vector3(0.0f, 0.0f, 10.0f);
            touch.DownTranslation = new Vector3(0.0f, -0.2f, 0.0f);
            Transform graphic = touch.GraphicContainer;
            List<int> downs = new List<int>(), ups = new List<int>();
            touch.OnDown += downs.Add;
            touch.OnUp += ups.Add;
            Run(1);

            touch.Down();
            // Ten frames let the graphic reach the full down pose, checked to three decimal
            // places.
            Run(10);
            Assert.Equal(new[] { 7 }, downs);
            Assert.Equal(0.8f, graphic.localScale.x, 3);
            Assert.Equal(10.0f, graphic.localEulerAngles.z, 3);
            Assert.Equal(-0.2f, graphic.localPosition.y, 3);

            touch.Up();
            Run(10);
            Assert.Equal(new[] { 7 }, ups);
            Assert.Equal(1.0f, graphic.localScale.x, 3);
            // Euler angles read back in 0 to 360, so a return to zero may show as nearly 360;
            // DeltaAngle folds that to about 0.
            Assert.Equal(0.0f, Mathf.DeltaAngle(0.0f, graphic.localEulerAngles.z), 3);
            Assert.Equal(0.0f, graphic.localPosition.y, 3);
        }

        [Fact]
        public void TouchWithStateDelayWaitsToGoDownAndAnEarlyReleaseStillGoesUp()
        {
            Touch touch = Button(Vector3.zero);
            int downs = 0, ups = 0;
            touch.OnDown += id => downs++;
            touch.OnUp += id => ups++;
            Run(1);

            touch.Down();
            // After one frame the Touch already counts as down while the state delay still holds
            // OnDown back.
            Run(1);
            Assert.True(touch.IsDown());
            Assert.Equal(0, downs);
            // Releasing before the delay runs out still raises OnUp but never the withheld OnDown.
            touch.Up();
            Run(6);

            Assert.Equal(0, downs);
            Assert.Equal(1, ups);
        }

        [Fact]
        public void TouchWithoutStateDelayGoesStraightDownAndUp()
        {
            Touch touch = Button(Vector3.zero);
            touch.StateDelay = false;
            int downs = 0, ups = 0;
            touch.OnDown += id => downs++;
            touch.OnUp += id => ups++;
            Run(1);

            // Without the delay one frame is enough for OnDown, and one more for OnUp.
            touch.Down();
            Run(1);
            Assert.Equal(1, downs);
            touch.Up();
            Run(1);

            Assert.Equal(1, ups);
            Assert.False(touch.IsDown());
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TouchLeftWhileDownGivesNoOnUp(bool stateDelay)
        {
            Touch touch = Button(Vector3.zero);
            touch.StateDelay = stateDelay;
            int ups = 0;
            touch.OnUp += id => ups++;
            Run(1);

            touch.Down();
            Run(6);
            // Leave after a full press drops the down state in both modes without raising OnUp.
            touch.Leave();
            Run(6);

            Assert.Equal(0, ups);
            Assert.False(touch.IsDown());
        }

        [Fact]
        public void TouchReEnabledIsUpAgain()
        {
            Touch touch = Button(Vector3.zero);
            touch.DownScale = new Vector3(0.8f, 0.8f, 1.0f);
            Run(1);
            touch.Down();
            Run(10);

            // No frame runs after the toggle: disabling and enabling alone must bring the Touch up
            // and its graphic back to scale 1.
            touch.enabled = false;
            touch.enabled = true;

            Assert.False(touch.IsDown());
            Assert.Equal(1.0f, touch.GraphicContainer.localScale.x, 3);
        }

        [Fact]
        public void SoundManagerPlaysTheButtonsDownAndUpSounds()
        {
            GameObject soundObject = new GameObject("Sound");
            AudioSource audio = soundObject.AddComponent<AudioSource>();
            AudioClip down = new AudioClip { name = "down" }, up = new AudioClip { name = "up" };
            soundObject.AddComponent<SoundManager>().Sounds = new[] { down, up };
            UICamera();
            Touch touch = Button(Vector3.zero);
            touch.DownSound = 0;
            touch.UpSound = 1;
            List<AudioClip> played = new List<AudioClip>();

            // The press is held through frames 0 to 5 and released at frame 6; after each frame a
            // playing non-looping clip is recorded and the source stopped, as the host would, so
            // each Play is seen once.
            Scene.MouseButton(0, true, Center);
            for(int frame = 0; frame < 12; frame++)
            {
                if(frame == 6)
                    Scene.MouseButton(0, false, Center);
                Run(1);
                if(audio.isPlaying && !audio.loop)
                    played.Add(audio.clip);
                audio.Stop();
            }
            Assert.Equal(new[] { down, up }, played);

            // Called outside any frame; it works because Start ran during the frames above and
            // stored the instance.
            SoundManager.PlaySound(1, true);
            Assert.Same(up, audio.clip);
            Assert.True(audio.loop && audio.isPlaying);
        }
    }
}

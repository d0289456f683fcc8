using Ixrito.UI;
using UnityEngine;
using Xunit;
using Touch = Ixrito.UI.Touch;

// The stand-in's scene is global: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ixrito.Tests
{
    // Each test starts from an empty 1920 x 1080 scene and runs frames at 60 per second.
    public abstract class SceneTests
    {
        protected SceneTests()
        {
            // xUnit makes a new instance for every test, so each test starts from an empty scene.
            Scene.Clear();
        }

        protected static void Run(int frames)
        {
            // Every frame is a fixed 1/60 s step, so Run(6) covers 0.1 s.
            for(int i = 0; i < frames; i++)
                Scene.Frame(1.0f / 60.0f);
        }

        // An orthographic camera of size 5 at z = -10, looking at the origin, with TouchInput.
        protected static Camera UICamera()
        {
            GameObject cameraObject = new GameObject("Camera");
            cameraObject.transform.position = new Vector3(0.0f, 0.0f, -10.0f);
            Camera camera = cameraObject.AddComponent<Camera>();
            camera.orthographic = true;
            // TouchInput's camera is a private field, set by name.
            Scene.Set(cameraObject.AddComponent<TouchInput>(), "_camera", camera);
            return camera;
        }

        // A 2 x 1 button with a sprite in its GraphicContainer.
        protected static Touch Button(Vector3 position)
        {
            GameObject button = new GameObject("Button");
            button.transform.position = position;
            // The collider matches the 2 x 1 sprite, so clicks on the drawn button hit it.
            button.AddComponent<BoxCollider>().size = new Vector3(2.0f, 1.0f, 0.1f);
            GameObject graphic = new GameObject("Graphic");
            graphic.transform.parent = button.transform;
            graphic.AddComponent<SpriteRenderer>().sprite = new Sprite(2.0f, 1.0f);
            Touch touch = button.AddComponent<Touch>();
            // Tests expect this ID in OnDown and OnUp.
            touch.ID = 7;
            touch.GraphicContainer = graphic.transform;
            return touch;
        }
    }
}

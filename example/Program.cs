// Plays Unity's part for the Ixrito scripts. One scene is built in code on the Unity stand-in
// (stubs/UnityEngine), with blank placeholder art, and its frames run on scripted mouse and key input.
using System;
using System.Linq;
using Ixrito.Core;
using Ixrito.UI;
using UnityEngine;
using Touch = Ixrito.UI.Touch;

// Set from Application.quitting; Run checks it before every frame, so the scripted frames stop
// once a quit is asked.
bool quit = false;
Application.quitting += () =>
{
    quit = true;
    Console.WriteLine("quit asked");
};

// The orthographic UI camera keeps a 16:9 view of size 5, reports its changes and takes the mouse.
GameObject uiCameraObject = new GameObject("UICamera");
uiCameraObject.transform.position = new Vector3(0.0f, 0.0f, -10.0f);
Camera uiCamera = uiCameraObject.AddComponent<Camera>();
uiCamera.orthographic = true;
OrthoSizeLocker sizeLocker = uiCameraObject.AddComponent<OrthoSizeLocker>();
// _camera is a private serialized field, so it is filled by name through Scene.Set, and the string
// must match the field name.
Scene.Set(sizeLocker, "_camera", uiCamera);
sizeLocker.DesiredAspectWidth = 16;
sizeLocker.DesiredAspectHeight = 9;
sizeLocker.DesiredSize = 5.0f;
sizeLocker.Continuous = true;
uiCameraObject.AddComponent<AlignManager>().CameraList = new[] { uiCamera };
Scene.Set(uiCameraObject.AddComponent<TouchInput>(), "_camera", uiCamera);

// The perspective world camera keeps a 16:9 view at 60 degrees.
GameObject worldCameraObject = new GameObject("WorldCamera");
Camera worldCamera = worldCameraObject.AddComponent<Camera>();
FOVLocker fovLocker = worldCameraObject.AddComponent<FOVLocker>();
Scene.Set(fovLocker, "_camera", worldCamera);
fovLocker.DesiredAspectWidth = 16;
fovLocker.DesiredAspectHeight = 9;
fovLocker.DesiredFOV = 60.0f;
fovLocker.Continuous = true;

GameObject soundObject = new GameObject("Sound");
AudioSource audio = soundObject.AddComponent<AudioSource>();
// Order matters here: Touch plays DownSound 0 as click-down and UpSound 1 as click-up.
soundObject.AddComponent<SoundManager>().Sounds = new[] { new AudioClip { name = "click-down" }, new AudioClip { name = "click-up" } };

// A 2 x 1 button held at the top right corner of the UI camera.
GameObject button = new GameObject("Button");
button.AddComponent<BoxCollider>().size = new Vector3(2.0f, 1.0f, 0.1f);
GameObject graphic = new GameObject("Graphic");
graphic.transform.parent = button.transform;
SpriteRenderer buttonSprite = graphic.AddComponent<SpriteRenderer>();
buttonSprite.sprite = new Sprite(2.0f, 1.0f);
Touch touch = button.AddComponent<Touch>();
touch.ID = 7;
touch.DownScale = new Vector3(0.9f, 0.9f, 1.0f);
touch.DownSound = 0;
touch.UpSound = 1;
touch.GraphicContainer = graphic.transform;
AlignToCamera align = button.AddComponent<AlignToCamera>();
align.AlignCamera = uiCamera;
// _container is the button itself, which gets moved, while the anchor is its child sprite.
Scene.Set(align, "_container", button);
align.HorizontalAlignment = AlignToCamera.ALIGN_HORIZONTAL.RIGHT;
align.VerticalAlignment = AlignToCamera.ALIGN_VERTICAL.TOP;
align.ScreenXPercentage = 1.0f;
align.ScreenYPercentage = 1.0f;
// With the 2 x 1 sprite on a view 17.78 x 10 units, the anchor is 0.1125 x 0.1 of the viewport, so
// its centre lands at viewport (0.944, 0.95), world (7.89, 4.5).
align.AlignmentAnchor = buttonSprite;

// Two counters of the button's OnUp.
GameObject spriteNumberObject = new GameObject("SpriteNumber");
spriteNumberObject.transform.position = new Vector3(-4.0f, 0.0f, 0.0f);
SpriteNumber spriteNumber = spriteNumberObject.AddComponent<SpriteNumber>();
// Index i must hold the art for digit i, since SpriteNumber looks sprites up by digit value.
spriteNumber.Numbers = Enumerable.Range(0, 10).Select(i => new Sprite(0.5f, 1.0f) { name = i.ToString() }).ToArray();
spriteNumber.MaxDigits = 3;
GameObject meshNumberObject = new GameObject("MeshNumber");
meshNumberObject.transform.position = new Vector3(4.0f, 0.0f, 0.0f);
MeshNumber meshNumber = meshNumberObject.AddComponent<MeshNumber>();
meshNumber.Numbers = Enumerable.Range(0, 10).Select(i => new Mesh { name = i.ToString(), bounds = new Bounds(Vector3.zero, new Vector3(0.5f, 1.0f, 0.1f)) }).ToArray();
meshNumber.MaxDigits = 3;

new GameObject("Quitter").AddComponent<Quitter>();

int ups = 0;
touch.OnDown += id => Console.WriteLine($"OnDown({id})");
touch.OnUp += id =>
{
    Console.WriteLine($"OnUp({id})");
    ups++;
    spriteNumber.SetNumber(ups);
    meshNumber.SetNumber(ups);
};

// Runs frames at 60 per second; the host plays each sound out.
void Run(int frames)
{
    for(int i = 0; i < frames && !quit; i++)
    {
        Scene.Frame(1.0f / 60.0f);
        // A sound started this frame is printed once and stopped. If two play in one frame, only
        // the last clip is printed.
        if(audio.isPlaying)
        {
            Console.WriteLine($"sound {audio.clip.name}{(audio.loop ? " looping" : "")}");
            audio.Stop();
        }
    }
}

void Click(Vector3 press, Vector3 release)
{
    Scene.MouseButton(0, true, press);
    // Six frames are 0.1 s, past Touch's 0.05 s state delay, so the press reaches DOWN before
    // release and the release gets back to UP.
    Run(6);
    Scene.MouseButton(0, false, release);
    Run(6);
}

string Digits(Transform number, Func<Transform, UnityEngine.Object> art)
{
    // Only children with art are listed, because SpriteNumber clears the sprite of unused digit
    // slots.
    return string.Join(", ", Enumerable.Range(0, number.childCount).Select(number.GetChild)
        .Where(digit => art(digit) != null).Select(digit => $"{art(digit).name} at {digit.position}"));
}

void Show()
{
    Console.WriteLine($"screen {Screen.width}x{Screen.height}: orthographic size {uiCamera.orthographicSize:F2}, field of view {worldCamera.fieldOfView:F2}, button at {button.transform.position}");
    Console.WriteLine("sprite digits: " + Digits(spriteNumberObject.transform, digit => digit.GetComponent<SpriteRenderer>().sprite));
    Console.WriteLine("mesh digits: " + Digits(meshNumberObject.transform, digit => digit.GetComponent<MeshFilter>().sharedMesh));
}

Run(1);
Show();

// The button's place on a 1920 x 1080 screen; the last release is in the middle of the screen.
Vector3 onButton = new Vector3(1812.0f, 1026.0f, 0.0f);
// Viewport (0.944, 0.95) times 1920 x 1080 gives this pixel.
Click(onButton, onButton);
Click(onButton, onButton);
// Releasing off the button sends Leave, which returns the button to UP without OnUp, so these
// three clicks leave the counters at 2.
Click(onButton, new Vector3(960.0f, 540.0f, 0.0f));
Show();

// 1440 x 1080 is 4:3. The orthographic size becomes 5 * (16/9) / (4/3) = 6.67 and the field of
// view 2 * atan((4/3) * tan 30°) = 75.2, both keeping the 16:9 width.
Screen.SetResolution(1440, 1080, true);
// Two frames are run because a change flagged in one Update can be acted on in the next, as
// AlignToCamera does with _reAlign.
Run(2);
Show();

Scene.PressKey(KeyCode.Escape);
// Run stops as soon as Application.quitting has set quit.
Run(60);

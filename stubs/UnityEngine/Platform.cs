// Stand-in for the Unity engine, written for this project: not Unity's code.
// Input set by the host, the screen, the cursor and scene management.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, Space, Escape, Tab, Return,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), pendingKeys = new HashSet<KeyCode>();
        static bool buttonHeld, buttonDown, pendingClick;
        static Vector3? worldPoint;
        static Vector3 screenPoint = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);

        public static Vector3 mousePosition { get; private set; }
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        /// <summary>
        /// This is true only in the frame after a host click, the same frame as GetMouseButtonDown,
        /// so it never stays true over frames as a held button does in Unity.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && buttonHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && buttonDown;

        // Set by the host: they take effect in the next frame.
        public static void PressKey(KeyCode key) => pendingKeys.Add(key);
        public static void Click() => pendingClick = true;
        /// <summary>Points the mouse at a world point; it follows the camera from frame to frame.</summary>
        public static void PointAtWorld(float x, float z) => worldPoint = new Vector3(x, 0, z);
        public static void PointAtScreen(float x, float y) { worldPoint = null; mousePosition = screenPoint = new Vector3(x, y, 0); }

        internal static void Clear()
        {
            keysDown.Clear(); pendingKeys.Clear();
            buttonHeld = buttonDown = pendingClick = false;
            worldPoint = null;
        }

        internal static void BeginFrame()
        {
            keysDown.UnionWith(pendingKeys);
            pendingKeys.Clear();
            buttonHeld = buttonDown = pendingClick;
            pendingClick = false;
            var cam = Camera.main;
            mousePosition = worldPoint.HasValue && cam != null ? cam.WorldToScreenPoint(worldPoint.Value) : screenPoint;
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            buttonHeld = buttonDown = false;
        }
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public static class Screen
    {
        static Resolution current = new Resolution { width = 1920, height = 1080, refreshRate = 60 };
        static bool full = true;
        // The display's modes, as a monitor reports them.
        public static Resolution[] resolutions => new[]
        {
            new Resolution { width = 1280, height = 720, refreshRate = 59 },
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 144 },
            new Resolution { width = 2560, height = 1440, refreshRate = 165 },
        };
        public static Resolution currentResolution => current;
        public static int width => current.width;
        public static int height => current.height;
        public static bool fullScreen
        {
            get => full;
            set { if (full != value) { full = value; Engine.Print("Fullscreen: " + value); } }
        }
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            if (current.width == width && current.height == height && full == fullscreen) return;
            current.width = width; current.height = height; full = fullscreen;
            Engine.Print("Resolution: " + width + " x " + height + (fullscreen ? " fullscreen" : " windowed"));
        }
    }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static Texture2D current { get; private set; }
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            current = texture;
            Engine.Print("Cursor: " + (texture != null ? texture.name : "default"));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        /// <summary>
        /// Scenes are equal here when their names match; Unity compares scene handles.
        /// </summary>
        public static bool operator ==(Scene a, Scene b) => a.name == b.name;
        public static bool operator !=(Scene a, Scene b) => a.name != b.name;
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => (name ?? "").GetHashCode();
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
        public static Scene GetActiveScene() => new Scene { name = Engine.ActiveScene };
        // Only a loaded scene is found.
        public static Scene GetSceneByName(string name) => name == Engine.ActiveScene ? new Scene { name = name } : default;
    }
}

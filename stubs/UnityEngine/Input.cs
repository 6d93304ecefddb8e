// Stands in for the Unity engine: Input as the host sets it (a key pressed for one frame and released
// the next, mouse button 0 held at a screen point), and the orthographic Camera that maps screen
// points to world units.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Mouse0 = 323
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> _up = new HashSet<KeyCode>();
        static readonly List<KeyCode> _pressNext = new List<KeyCode>();
        static readonly List<KeyCode> _releaseNext = new List<KeyCode>();
        static bool _mouseHeld;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetKeyDown(KeyCode key)
        {
            return _down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return _up.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && _mouseHeld;
        }

        /// <summary>The key goes down in the next frame and up in the one after.</summary>
        public static void PressKey(KeyCode key)
        {
            _pressNext.Add(key);
        }

        /// <summary>Holds mouse button 0 at a screen point from the next frame on.</summary>
        public static void HoldMouse(Vector2 screenPoint)
        {
            if (!_mouseHeld)
                _pressNext.Add(KeyCode.Mouse0);
            _mouseHeld = true;
            mousePosition = screenPoint;
        }

        public static void ReleaseMouse()
        {
            if (_mouseHeld)
                _releaseNext.Add(KeyCode.Mouse0);
            _mouseHeld = false;
        }

        internal static void NextFrame()
        {
            _up.Clear();
            _up.UnionWith(_releaseNext);
            _releaseNext.Clear();
            _down.Clear();
            _down.UnionWith(_pressNext);
            foreach (KeyCode key in _pressNext)
            {
                if (key != KeyCode.Mouse0)
                    _releaseNext.Add(key);
            }
            _pressNext.Clear();
        }

        internal static void Reset()
        {
            _down.Clear();
            _up.Clear();
            _pressNext.Clear();
            _releaseNext.Clear();
            _mouseHeld = false;
            mousePosition = Vector3.zero;
        }
    }

    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.Objects)
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.isActiveAndEnabled && go.CompareTag("MainCamera"))
                        return c;
                }
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 2f * orthographicSize / Screen.height;
            Vector3 center = transform.position;
            return new Vector3(center.x + (position.x - Screen.width / 2f) * unitsPerPixel,
                center.y + (position.y - Screen.height / 2f) * unitsPerPixel,
                center.z + position.z);
        }
    }
}

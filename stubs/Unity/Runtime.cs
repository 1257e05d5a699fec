// Stand-in for Unity's static services: Time, Input, Application, Screen, Cursor, Debug,
// Random, WWW (reads the local file at once) and the asset types (Sprite, Texture2D).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        private static float _timeScale = 1f;

        public static float timeScale
        {
            get => _timeScale;
            set => _timeScale = Math.Max(0f, value);
        }

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Starts at Engine.FrameTime, where Unity starts fixedDeltaTime at 0.02 seconds.
        /// </summary>
        public static float fixedDeltaTime { get; set; } = Engine.FrameTime;
        public static int frameCount { get; private set; }

        internal static void Reset()
        {
            _timeScale = 1f;
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
            frameCount = 0;
        }

        /// <summary>
        /// Each frame adds the fixed Engine.FrameTime rather than the measured real time as in
        /// Unity, so deltaTime only changes when timeScale does.
        /// </summary>
        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = Engine.FrameTime;
            deltaTime = Engine.FrameTime * _timeScale;
            time += deltaTime;
            unscaledTime += unscaledDeltaTime;
        }
    }

    /// <summary>
    /// Holds only four keys, where Unity's KeyCode names every key, so no other key can be pressed
    /// or asked for.
    /// </summary>
    public enum KeyCode { None = 0, Escape = 27, Space = 32, Return = 13 }

    public static class Input
    {
        private static readonly bool[] _mouseDown = new bool[3];
        private static KeyCode _keyDown;


        public static bool GetMouseButtonDown(int button) => _mouseDown[button];
        public static bool GetKeyDown(KeyCode key) => _keyDown == key;

        /// <summary>Stand-in only: the host presses a mouse button for the next frame.</summary>
        public static void PressMouseButton(int button) => _mouseDown[button] = true;

        /// <summary>Stand-in only: the host presses a key for the next frame.</summary>
        public static void PressKey(KeyCode key) => _keyDown = key;

        internal static void EndFrame()
        {
            Array.Clear(_mouseDown);
            _keyDown = KeyCode.None;
        }

        internal static void Reset() => EndFrame();
    }

    public enum RuntimePlatform { WindowsPlayer, OSXPlayer, OSXEditor, LinuxPlayer, Android, IPhonePlayer, WebGLPlayer }

    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }

    public static class Application
    {
        /// <summary>
        /// Always true, unlike Unity, where it is false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying => true;
        /// <summary>
        /// Fixed at LinuxPlayer whatever the host is, where Unity reports the platform it actually
        /// runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string productName { get; set; } = "";
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string persistentDataPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), productName);
        /// <summary>The language of the system's culture (LANG), Unknown when it has none of Unity's names.</summary>
        public static SystemLanguage systemLanguage =>
            Enum.TryParse(System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName is var code && code.Length == 2
                ? System.Globalization.CultureInfo.GetCultureInfo(code).EnglishName : "", out SystemLanguage language) ? language : SystemLanguage.Unknown;
        /// <summary>
        /// Only sets Engine.QuitRequested, where Unity's Quit closes the player.
        /// </summary>
        public static void Quit() => Engine.QuitRequested = true;
    }

    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    public struct Resolution
    {
        public int width;
        public int height;
        public override string ToString() => $"{width} x {height}";
    }

    public static class Screen
    {
        /// <summary>
        /// Starts at 1920 x 1080 whatever the display, where Unity reports the real window size.
        /// </summary>
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        public static Resolution currentResolution => new Resolution { width = width, height = height };

        /// <summary>
        /// Width and height change at once, where Unity applies a new resolution only after the
        /// current frame.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen)
        {
            width = w;
            height = h;
            fullScreen = fullscreen;
            fullScreenMode = fullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed;
        }

        public static void SetResolution(int w, int h, FullScreenMode mode)
        {
            SetResolution(w, h, mode != FullScreenMode.Windowed);
            fullScreenMode = mode;
        }
    }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        /// <summary>The texture last set (null: the system cursor).</summary>
        public static Texture2D current { get; private set; }
        /// <summary>
        /// Hotspot and mode are ignored; only the texture is kept.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode mode) => current = texture;
    }

    public static class Debug
    {
        /// <summary>
        /// Messages go to standard error, and the context overloads drop their context object.
        /// </summary>
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogErrorFormat(Object context, string format, params object[] args) => LogErrorFormat(format, args);
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
        /// <summary>
        /// Draws nothing, where Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f) { }
    }

    public static class Random
    {
        private static System.Random _random = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : _random.Next(minInclusive, maxExclusive);
        /// <summary>
        /// NextDouble stays below 1, so the maximum is never returned, unlike Unity, whose float
        /// Range can return it.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)_random.NextDouble() * (maxInclusive - minInclusive);
        public static float value => (float)_random.NextDouble();
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public byte[] Bytes { get; internal set; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, name = texture?.name };

        /// <summary>Stand-in only: a named blank sprite (art is a placeholder).</summary>
        public static Sprite Blank(string name, int width = 100, int height = 100) =>
            Create(new Texture2D(width, height) { name = name }, new Rect(0, 0, width, height), Vector2.zero);
    }

    /// <summary>Reads a local file at once ("file://" URLs only).</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly string _path;

        public WWW(string url)
        {
            this.url = url;
            _path = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
            if (File.Exists(_path)) bytes = File.ReadAllBytes(_path);
            else error = "Cannot open file " + _path;
        }

        public string url { get; }
        public byte[] bytes { get; }
        public string error { get; }
        public bool isDone => true;
        public override bool keepWaiting => false;
        public string text => bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes);

        /// <summary>The file as a texture: its size read from a PNG header, else 8 x 8.</summary>
        public Texture2D texture
        {
            get
            {
                // Only a PNG's width and height are read and no pixels are decoded; a JPG, which
                // Unity's WWW would decode, comes out 8 x 8.
                bool png = bytes != null && bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G';
                int Size(int at) => bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3];
                return new Texture2D(png ? Size(16) : 8, png ? Size(20) : 8) { name = Path.GetFileNameWithoutExtension(_path), Bytes = bytes };
            }
        }

        /// <summary>Nothing to release: the file was read at once.</summary>
        public void Dispose() { }
    }
}

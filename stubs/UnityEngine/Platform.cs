// Stand-in for Unity's platform services: Application (a player platform, the language of the
// current culture), Input (no mouse or axes here), Debug (standard output), Time, and the
// inspector attributes.
using System;
using System.Globalization;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, WindowsEditor, LinuxPlayer }
    public enum SystemLanguage { English, Japanese, Unknown }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage => CultureInfo.CurrentCulture.TwoLetterISOLanguageName switch
        {
            "ja" => SystemLanguage.Japanese,
            "en" => SystemLanguage.English,
            _ => SystemLanguage.Unknown
        };
    }

    public static class Input
    {
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static float GetAxisRaw(string axis) => 0;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        /// <summary>
        /// The body is empty and draws nothing, where Unity draws the line in the editor's scene
        /// view for the given duration.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    public static class Time
    {
        internal static float realtime;
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup => (float)Engine.clock.Elapsed.TotalSeconds;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}

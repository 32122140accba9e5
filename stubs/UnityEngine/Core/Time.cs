// Stand-in for UnityEngine's Time, Application and RuntimePlatform. The clock only moves when the
// host calls Engine.Step; the host sets persistentDataPath and platform.
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        // Kept in double so that many small steps add up exactly enough for the waits.
        internal static double clock;

        public static float time => (float)clock;

        public static float deltaTime { get; internal set; }
    }

    public static class Application
    {
        private static string dataPath;

        public static bool isPlaying { get; internal set; }

        // A folder of the temporary directory until the host sets one; created when set.
        public static string persistentDataPath
        {
            get { return dataPath ?? (persistentDataPath = Path.Combine(Path.GetTempPath(), "UnityPersistentData")); }
            set
            {
                Directory.CreateDirectory(value);
                dataPath = value;
            }
        }

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
    }

    public enum RuntimePlatform
    {
        OSXEditor,
        OSXPlayer,
        WindowsPlayer,
        WindowsEditor,
        IPhonePlayer,
        Android,
        LinuxPlayer,
        LinuxEditor,
        WebGLPlayer
    }
}

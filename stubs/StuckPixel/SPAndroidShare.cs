// Stand-in for StuckPixel's Android share plugin: the storage permission and the screen share.
using UnityEngine;

namespace StuckPixel
{
    public static class SPAndroidShare
    {
        static bool permissionGranted;

        public static bool CheckPermissions()
        {
            return permissionGranted;
        }

        /// <summary>
        /// The user grants the permission.
        /// </summary>
        public static void AskPermission()
        {
            EngineHost.Output.WriteLine("[share] storage permission asked: granted");
            permissionGranted = true;
        }

        public static void ShareScreenBytes(string title, string text, bool flag1, bool flag2)
        {
            EngineHost.Output.WriteLine("[share] screen image, title \"" + title + "\", text \"" + text + "\"");
        }

        internal static void Reset() { permissionGranted = false; }
    }
}

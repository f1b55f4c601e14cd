// Stand-in for the Google Play Games plugin: activation and sign-out. Sign-in goes through
// UnityEngine.Social.
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        static PlayGamesPlatform instance = new PlayGamesPlatform();

        public static PlayGamesPlatform Instance { get { return instance; } }

        public static PlayGamesPlatform Activate()
        {
            EngineHost.Output.WriteLine("[social] Play Games activated");
            return instance;
        }

        public void SignOut()
        {
            Social.Reset();
            EngineHost.Output.WriteLine("[social] signed out");
        }
    }
}

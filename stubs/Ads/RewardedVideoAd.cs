// Stand-in for the mobile ad SDK: a rewarded video. Once shown it reports on a later frame that it
// was watched to the end.
using System;
using UnityEngine;

namespace Ads
{
    public class RewardedVideoAd
    {
        string adUnitId;
        bool loaded;

        public RewardedVideoAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd()
        {
            loaded = true;
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show(Action<bool> onFinished)
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            EngineHost.Output.WriteLine("[ads] rewarded video shown (" + adUnitId + ")");
            AdRunner.Later(() =>
            {
                EngineHost.Output.WriteLine("[ads] rewarded video watched to the end (" + adUnitId + ")");
                onFinished(true);
            });
        }
    }
}

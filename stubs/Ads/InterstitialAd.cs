// Stand-in for the mobile ad SDK: a full-screen interstitial. Once shown it reports being closed
// on a later frame.
using System;
using UnityEngine;

namespace Ads
{
    public class InterstitialAd
    {
        string adUnitId;
        bool loaded;

        public InterstitialAd(string adUnitId)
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

        public void Show(Action onClosed)
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            EngineHost.Output.WriteLine("[ads] interstitial shown (" + adUnitId + ")");
            AdRunner.Later(() =>
            {
                EngineHost.Output.WriteLine("[ads] interstitial closed (" + adUnitId + ")");
                onClosed();
            });
        }
    }
}

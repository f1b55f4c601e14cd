// Stand-in for the mobile ad SDK: a banner, shown as soon as it is loaded.
using UnityEngine;

namespace Ads
{
    public class BannerView
    {
        string adUnitId;
        bool loaded;
        bool visible;

        public BannerView(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        /// <summary>
        /// Loading here succeeds at once and shows the banner by printing a line; no request is
        /// sent.
        /// </summary>
        public void LoadAd()
        {
            loaded = true;
            Show();
        }

        public void Show()
        {
            if (loaded && !visible)
            {
                visible = true;
                EngineHost.Output.WriteLine("[ads] banner shown (" + adUnitId + ")");
            }
        }

        public void Hide()
        {
            if (visible)
            {
                visible = false;
                EngineHost.Output.WriteLine("[ads] banner hidden (" + adUnitId + ")");
            }
        }

        public void Destroy()
        {
            Hide();
            loaded = false;
        }
    }
}

// Stand-in for the Chartboost SDK's ChartboostSDK namespace (ad network, not rebuilt).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
    public class CBLocation
    {
        private static readonly Dictionary<string, CBLocation> locations = new Dictionary<string, CBLocation>();
        public static readonly CBLocation Default = locationFromName("Default");

        private readonly string name;

        private CBLocation(string name)
        {
            this.name = name;
        }

        // One instance per name, so == between two lookups of a name holds.
        public static CBLocation locationFromName(string name)
        {
            CBLocation location;
            if (!locations.TryGetValue(name, out location))
                locations[name] = location = new CBLocation(name);
            return location;
        }

        public override string ToString() => name;
    }

    public static class Chartboost
    {
        private static readonly HashSet<CBLocation> cached = new HashSet<CBLocation>();
        private static bool autoCache;

        public static event Action<CBLocation> didCloseInterstitial;

        public static void setAutoCacheAds(bool autoCacheAds)
        {
            autoCache = autoCacheAds;
        }

        public static void cacheInterstitial(CBLocation location)
        {
            cached.Add(location);
        }

        /// <summary>
        /// With auto-caching on this is always true, unlike the real SDK, which needs a downloaded
        /// ad.
        /// </summary>
        public static bool hasInterstitial(CBLocation location) => autoCache || cached.Contains(location);

        public static void showInterstitial(CBLocation location)
        {
            Debug.Log("Chartboost: show interstitial " + location);
            // Closes at once with nothing shown, unlike the real SDK, which waits for the player.
            didCloseInterstitial?.Invoke(location);
        }
    }
}

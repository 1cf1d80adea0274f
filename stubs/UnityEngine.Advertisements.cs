// Stand-in for the Unity Ads service: a show before Initialize fails, after it the ad finishes.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static bool isInitialized;

        public static void Initialize(string gameId)
        {
            isInitialized = true;
        }

        public static void Show(ShowOptions showOptions)
        {
            showOptions.resultCallback(isInitialized ? ShowResult.Finished : ShowResult.Failed);
        }
    }
}

// Stand-in for UnityEngine.Advertisements: there is no ad network; ads are not initialized, not
// ready, and Show answers Failed unless a test sets Engine.AdsInitialized, AdsReady or AdResult.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool isInitialized { get { return Engine.AdsInitialized; } }

        public static bool IsReady(string placementId)
        {
            return Engine.AdsReady;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            showOptions.resultCallback(Engine.AdResult);
        }
    }
}

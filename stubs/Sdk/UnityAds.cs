// Stand-in for Unity Ads (UnityEngine.Advertisements), as called by src/AdsManager.cs (GUIManager.cs only imports it).
// There is no ad service here: no placement is ever ready (IsReady false) and Show answers ShowResult.Failed through
// ShowOptions.resultCallback at once. Only a test can make an ad ready, through the test hook
// Advertisement.SimulateReady(result) (nothing in src/ or in this stand-in calls it): then IsReady is true for any
// placement and the next Show answers that result (the ad is used up). Written from what src/ calls.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static bool s_ready;
        static ShowResult s_result;

        public static bool IsReady(string placementId) { return s_ready; }

        /// <summary>Answers through options.resultCallback: the result a test made ready (used up), else Failed.</summary>
        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = s_ready ? s_result : ShowResult.Failed;
            s_ready = false;
            options?.resultCallback?.Invoke(result);
        }

        /// <summary>TEST HOOK, called only by tests: one ad becomes ready (IsReady true for any placement); the next
        /// Show answers <paramref name="result"/>.</summary>
        public static void SimulateReady(ShowResult result)
        {
            s_ready = true;
            s_result = result;
        }
    }
}

// Stand-in for the game engine's ad service, which can't be had here. There is no ad network: no ad
// is ever ready, unless a test makes one ready and chooses the result that Show reports.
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
        private static ShowResult? _testAd;

        public static bool IsReady()
        {
            return _testAd.HasValue;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = _testAd ?? ShowResult.Failed;
            _testAd = null;
            if (options != null && options.resultCallback != null)
            {
                options.resultCallback(result);
            }
        }

        // For tests only: one ad becomes ready, and showing it reports the given result.
        public static void MakeReadyForTest(ShowResult result)
        {
            _testAd = result;
        }

        internal static void Reset()
        {
            _testAd = null;
        }
    }
}

// Stand-in for the rewarded-video ad service: no video is shown; Show answers at once through
// the options' callback with nextResult, Finished unless a test sets another.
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
		public static ShowResult nextResult = ShowResult.Finished;

		public static void Show(string placementId, ShowOptions options)
		{
			if (options != null && options.resultCallback != null) options.resultCallback(nextResult);
		}
	}
}

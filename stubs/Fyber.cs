// Stand-in for the Fyber ad plug-in (FyberPlugin), an ad service that is not rebuilt here: a rewarded
// ad that is available, unless the example's setting or a test makes none available, and that
// completes when shown.
using System;

namespace FyberPlugin {
	public static class RewardedVideo {
		public static bool available = true;

		public static void Show(Action onCompleted) {
			if (available) onCompleted();
		}
	}
}

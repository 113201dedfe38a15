using UnityEngine;
using FyberPlugin;

public class AdsManager : MonoBehaviour {

	public bool HasAds{
		get{
			return RewardedVideo.available;
		}
	}

	/// <summary>
	/// onReward runs only when the ad has been watched to the end.
	/// </summary>
	public void ShowAd(System.Action onReward){
		RewardedVideo.Show(onReward);
	}
}//

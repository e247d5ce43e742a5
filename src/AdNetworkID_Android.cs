using UnityEngine;
using Chartboost;

/// <summary>
/// Store and ad network settings of the Android build. The placeholders are replaced with the
/// game's own ids before it is published.
/// </summary>
public class AdNetworkID_Android {
	public const string PACKAGE_NAME = "YOUR_PACKAGE_NAME";
	public const string MORE_APPS_URL = "YOUR_MORE_APPS_URL";
	public const string ADMOB_INTERSTITIAL_ID = "YOUR_ADMOB_INTERSTITIAL_ID";
	public const string CHARTBOOST_APP_ID = "YOUR_CHARTBOOST_APP_ID";
	public const string CHARTBOOST_APP_SIGNATURE = "YOUR_CHARTBOOST_APP_SIGNATURE";
	public const string LEADBOLT_SECTION_ID = "YOUR_LEADBOLT_SECTION_ID";
	
	public static void LoadAdNetworks()
	{
		AdMob.init (ADMOB_INTERSTITIAL_ID);
		CBBinding.init (CHARTBOOST_APP_ID, CHARTBOOST_APP_SIGNATURE);
		LeadBoltWrapper.init (LEADBOLT_SECTION_ID);
	}
	
	// gameplay sets "ad_flag" to 2 when the player leaves a level for the menu; the menu then
	// shows its interstitial once.
	public static void loadMainMenu()
	{
		if (PlayerPrefs.GetInt ("ad_flag") == 2) {
			PlayerPrefs.SetInt ("ad_flag", 0);
			PlayerPrefs.Save();
			if (Application.platform == RuntimePlatform.Android && !Application.isEditor) {
				AdMob.showInterstitial ();
			}
		}
	}
}

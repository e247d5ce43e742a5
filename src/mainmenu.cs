/*
 * Main menu screen that forces landscape and normal time, hides the exit and rate panels, and
 * resets the stored "Score" to 0 and "ads" to 1 before loading the ad networks. The buttons start
 * the game, open the store page or more-apps link, and show or hide the two panels. The Escape key
 * opens the exit panel, with an interstitial on Android.
 */
using UnityEngine;
using Chartboost;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class mainmenu : MonoBehaviour {
	public Canvas exitwind;
	public Canvas ratewind;
	public Button playbtn;
	public Button morebtn;
	public Button ratebtn;
	public Button exitbtn;
	
	void Start () 
	{
			Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);

			Screen.orientation = ScreenOrientation.Landscape;
			// A level that timed out leaves timeScale at 0, and this reset brings the menu back to
			// normal time.
			Time.timeScale = 1;	
			
			exitwind = exitwind.GetComponent<Canvas>();
			ratewind = ratewind.GetComponent<Canvas>();
		
			playbtn = playbtn.GetComponent<Button>();
			morebtn = morebtn.GetComponent<Button>();
			ratebtn = ratebtn.GetComponent<Button>();
			exitbtn = exitbtn.GetComponent<Button>();
			
			exitwind.enabled = false;
			ratewind.enabled = false;
			
			PlayerPrefs.SetInt ("Score",0);
			PlayerPrefs.SetInt ("ads",1);
			// Saves both keys right away, before the ad network code runs.
			PlayerPrefs.Save();
		AdNetworkID_Android.LoadAdNetworks ();
			AdNetworkID_Android.loadMainMenu ();
		
	}
	
	public void  play()
	{
		Time.timeScale = 1;
		CBBinding.showInterstitial ("default");
		Application.LoadLevel("MadLevel");
	}
	
	void Update()
	{
		// GetKeyUp fires once per key release, so the exit panel opens once for each press of the
		// Escape or Back key.
		if (Input.GetKeyUp(KeyCode.Escape))
		{	
			exit ();
		}
	}
	
	// Show Screen
	
	public void ratewind1()
	{
		ratewind.enabled = true;	
		
	}
	
	//opening url
	public void  rateUrl()
	{
		if (Application.platform == RuntimePlatform.Android && !Application.isEditor) {
			AdMob.showInterstitial ();
		}
		Application.OpenURL("market://details?id=" + AdNetworkID_Android.PACKAGE_NAME);
	}
	
	public void topapps()
	{		
		if (Application.platform == RuntimePlatform.Android && !Application.isEditor) {
			if (Advertisement.isReady()) {
				
				Advertisement.Show();
			} else {
				AdMob.showInterstitial ();
			}
		}
		Application.OpenURL(AdNetworkID_Android.MORE_APPS_URL);		
	}
	
	public void exit()
	{
		
		if (Application.platform == RuntimePlatform.Android && !Application.isEditor) {
			AdMob.showInterstitial ();
		}
		exitwind.enabled = true;
	}
	
	// Buttons
	
	public void yespressed()
	{
		Application.Quit();
	}
	
	public void  main()
	{
		Application.LoadLevel(0);
	}
	
	// No pressed
	public void Nopressed()
	{
		exitwind.enabled = false;
		ratewind.enabled = false;
	}
	
	public void back()
	{
		Time.timeScale = 1;
		Application.LoadLevel ("mainmenu");
	}



	public void later()
	{
		// Declining the rate prompt moves straight to the exit prompt, with both panels managed
		// only through their enabled flags.
		ratewind.enabled = false;
		exitwind.enabled = true;
	}

}

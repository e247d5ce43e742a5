/*
 * Runs one truck-delivery level, picked by the MadLevel argument "L1" to "L13". Start hides all
 * thirteen sets of parking, camera, joystick and animal objects, then turns on the set for the
 * current level and places the truck. Update counts down the timer and fails the level when time
 * runs out. When a layer-8 collider enters this object's trigger, OnTriggerEnter adds to the saved
 * total score and sets park, so Update switches to an orbiting camera and a delayed success panel.
 * The UI buttons call Restart, mainmenu and nextlevel; nextlevel marks the level completed and
 * moves on through MadLevel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Advertisements;
using UnityEngine.UI; 

public class gameplay : MonoBehaviour {
	
	public bool completed ;
	/// <summary>
	/// Seconds left, set in the inspector. Update lowers it only while it is above 1; once it
	/// reaches 1 or less the level fails unless park is already true.
	/// </summary>
	public float myTimer = 80; 
	private float newTimer = 1;
	public GameObject[] parking;
	
	public Transform PlayerTruck;
	public Transform[] Location;
	private trigger trigg;
	
	public GameObject[] camera;
	public GameObject[] Joystics;
	public GameObject[] Animals;
	/// <summary>
	/// While true, Update hides every level joystick on each frame. It is set here on a timeout,
	/// and by trigger two seconds after the animal is picked up.
	/// </summary>
	public bool falsejoystick ;
	private int totalscore;
	public Text txtscore;
	
	public Canvas success;
	public Canvas failed;
	public Canvas timercanvas;
	public Text Txttime ;
	
	public GameObject rotatecamera ;
	/// <summary>
	/// Set by OnTriggerEnter on a layer-8 contact. It switches Update into the success view and
	/// stops a timeout from counting as a failure.
	/// </summary>
	public bool park;
	
	public GameObject plyr ;
	
	void Start () {

		Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
		 
		Screen.orientation = ScreenOrientation.Landscape;
		// A timeout sets timeScale to 0, and Restart reloads this scene. The setting carries over
		// between scenes, so without this reset a reloaded level would stay frozen.
		Time.timeScale = 1;	
		// GetInt returns 0 when the key has never been saved, so a first run shows 0.
		totalscore = PlayerPrefs.GetInt ("Totalscore");	
			txtscore.text =totalscore.ToString ();		
			
			success = success.GetComponent<Canvas>();
			success.enabled = false;
			failed = failed.GetComponent<Canvas>();
			failed.enabled = false;
			timercanvas = timercanvas.GetComponent<Canvas>();
		
			rotatecamera.SetActive(false);
	
		// Indices 0 to 12 require each of the four arrays to hold at least 13 entries. Every set
		// is hidden first so that only the chosen level's objects end up active.
		for(int i=0; i<=12; i++)
		{
			parking[i].SetActive (false);
			camera[i].SetActive (false);
			Joystics[i].SetActive (false);
			Animals[i].SetActive (false);
			
		}
		
		// Level "Ln" enables index n-1 of the four arrays and, from L2 on, moves the truck to
		// Location[n-2]. For example, "L5" enables index 4, moves the truck to Location[3] and
		// turns it -90 degrees. L1 leaves the truck where the scene placed it, and an argument
		// that matches no branch leaves every set hidden.
		if(MadLevelManager.MadLevel.arguments == "L1")
		{
			parking[0].SetActive (true);
			camera[0].SetActive (true);
			Joystics[0].SetActive (true);
			Animals[0].SetActive (true);
		}
		if(MadLevelManager.MadLevel.arguments == "L2")
		{
			parking[1].SetActive (true);
			PlayerTruck.transform.position = Location[0].transform.position;
			camera[1].SetActive (true);
			Joystics[1].SetActive (true);
			Animals[1].SetActive (true);
		}
		if(MadLevelManager.MadLevel.arguments == "L3")
		{
			parking[2].SetActive (true);
			PlayerTruck.transform.position = Location[1].transform.position;
			camera[2].SetActive (true);
			Joystics[2].SetActive (true);
			Animals[2].SetActive (true);
		}
		if(MadLevelManager.MadLevel.arguments == "L4")
		{
			parking[3].SetActive (true);
			PlayerTruck.transform.position = Location[2].transform.position;
			camera[3].SetActive (true);
			Joystics[3].SetActive (true);
			Animals[3].SetActive (true);
		}
		if(MadLevelManager.MadLevel.arguments == "L5")
		{
			parking[4].SetActive (true);
			PlayerTruck.transform.position =Location[3].transform.position;
			camera[4].SetActive (true);
			Joystics[4].SetActive (true);
			Animals[4].SetActive (true);
            // Rotate adds to the truck's current rotation, so the final heading is the scene yaw
            // plus this offset.
            PlayerTruck.transform.Rotate(0f, -90f, 0f);
		}
		if(MadLevelManager.MadLevel.arguments == "L6")
		{
			parking[5].SetActive (true);
			PlayerTruck.transform.position =Location[4].transform.position;
            PlayerTruck.transform.Rotate(0f, -90f, 0f);
			camera[5].SetActive (true);
			Joystics[5].SetActive (true);
			Animals[5].SetActive (true);
		}
		if(MadLevelManager.MadLevel.arguments == "L7")
		{
			parking[6].SetActive (true);
			PlayerTruck.transform.position =Location[5].transform.position;
			camera[6].SetActive (true);
			Joystics[6].SetActive (true);
			Animals[6].SetActive (true);
		}
		if(MadLevelManager.MadLevel.arguments == "L8")
		{
			parking[7].SetActive (true);
			PlayerTruck.transform.position =Location[6].transform.position;
			camera[7].SetActive (true);
			Joystics[7].SetActive (true);
			Animals[7].SetActive (true);
			PlayerTruck.transform.Rotate(0f, -90f, 0f);
		}
		if(MadLevelManager.MadLevel.arguments == "L9")
		{
			parking[8].SetActive (true);
			PlayerTruck.transform.position =Location[7].transform.position;
			camera[8].SetActive (true);
			Joystics[8].SetActive (true);
			Animals[8].SetActive (true);
			PlayerTruck.transform.Rotate(0f, -50f, 0f);
		}
		if(MadLevelManager.MadLevel.arguments == "L10")
		{
			parking[9].SetActive (true);
			PlayerTruck.transform.position =Location[8].transform.position;
			camera[9].SetActive (true);
			Joystics[9].SetActive (true);
			Animals[9].SetActive (true);
			PlayerTruck.transform.Rotate(0f, -70f, 0f);
		}
		if(MadLevelManager.MadLevel.arguments == "L11")
		{
			parking[10].SetActive (true);
			PlayerTruck.transform.position =Location[9].transform.position;
			camera[10].SetActive (true);
			Joystics[10].SetActive (true);
			Animals[10].SetActive (true);
			PlayerTruck.transform.Rotate(0f, -65f, 0f);
		}
		if(MadLevelManager.MadLevel.arguments == "L12")
		{
			parking[11].SetActive (true);
			PlayerTruck.transform.position =Location[10].transform.position;
			camera[11].SetActive (true);
			Joystics[11].SetActive (true);
			Animals[11].SetActive (true);
			PlayerTruck.transform.Rotate(0f, -42f, 0f);
		}
		if(MadLevelManager.MadLevel.arguments == "L13")
		{
			parking[12].SetActive (true);
			PlayerTruck.transform.position =Location[11].transform.position;
			camera[12].SetActive (true);
			Joystics[12].SetActive (true);
			Animals[12].SetActive (true);
			PlayerTruck.transform.Rotate(0f, -50f, 0f);
		}
		
	}
	
	void Update () {
		
		if(park)
		{
			// This runs on every frame while park holds, so the level cameras stay off and the
			// orbit camera takes over the view.
			for(int y=0; y<=12; y++)
			{
				parking[y].SetActive (false);
				camera[y].SetActive (false);
			
			}
			rotatecamera.SetActive(true);
			rotatecamera.transform.LookAt (plyr.transform.position);
			// LookAt keeps the camera aimed at the player, then the camera circles the player's
			// position about the vertical axis at 5 degrees per second of game time.
			rotatecamera.transform.RotateAround (plyr.transform.position, new Vector3(0f , 1f, 0f), Time.deltaTime * 5);
			
			// Freezing both position and rotation holds the player still for the whole success
			// view.
			plyr.rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePosition;
		
			// A new coroutine starts on each frame while park is true. Each one enables the
			// success canvas two seconds after it started, so the panel first appears about two
			// seconds after the delivery.
			StartCoroutine ("successpopup");
		
		}
		if(myTimer >1)
		{		
		myTimer -= Time.deltaTime;  		
		// Shows whole seconds rounded down; for example, 79.6 is shown as "79".
		int timerSplit = Mathf.FloorToInt(myTimer);
		Txttime.text = timerSplit.ToString();
		
		}
		else
		{				
			// A timeout after a delivery does not count as a failure.
			if(park == false)
			{
				failed.enabled = true;
				timercanvas.enabled =false;
				falsejoystick = true;
                // A timeScale of 0 stops physics and any waits that use game time until a scene
                // load runs a Start that resets it to 1.
                Time.timeScale = 0;
			}
		}
		
		 
		// Because this runs after Start every frame, it overrides the joystick that Start switched
		// on.
		if(falsejoystick == true)
		{
			for(int y=0; y<=12; y++)
			{
				Joystics[y].SetActive (false);
			}
		}
		
	}
	
	
	IEnumerator successpopup() {
		
		// WaitForSeconds counts game time, so the delay stretches or stops along with timeScale.
		yield return new WaitForSeconds(2);
		success.enabled = true;
	}
	
	public void Restart()
	{

		// The interstitial is requested only on an Android device, not in the editor; the current
		// scene then reloads and Start sets the level up again.
		if (Application.platform == RuntimePlatform.Android && !Application.isEditor) {
			LeadBoltWrapper.LoadInterstitial();}
		Application.LoadLevel (Application.loadedLevel);
		
	}
	public void mainmenu()
	{
		
		// AdNetworkID_Android.loadMainMenu reads 2 as a return from a level.
		PlayerPrefs.SetInt ("ad_flag",2);
		PlayerPrefs.Save();

		if (Application.platform == RuntimePlatform.Android && !Application.isEditor) {
			LeadBoltWrapper.LoadInterstitial();
		}
		Application.LoadLevel(0);
		
	}

		 
	void OnTriggerEnter(Collider collision)
	{
		
		// The total is read back from PlayerPrefs rather than from the cached field, so the stored
		// value stays the source. Each separate entry of a layer-8 collider adds another 1000; for
		// example, a stored 2000 becomes 3000.
		if (collision.gameObject.layer == 8)
		{
			int score = PlayerPrefs.GetInt ("Totalscore");				
			PlayerPrefs.SetInt ("Totalscore",score +1000);
			totalscore = PlayerPrefs.GetInt ("Totalscore");
			txtscore.text =totalscore.ToString ();
			
			// The countdown keeps running after this, but with park set a later timeout does not
			// fail the level.
			timercanvas.enabled = false;
			
			park = true;
			
		}
	}
	 
	
	public void nextlevel()
	{
		if (Application.platform == RuntimePlatform.Android && !Application.isEditor) {
			// A ready Unity Ads video is preferred; otherwise an AdMob interstitial is shown.
			if (Advertisement.isReady()) {
				
				Advertisement.Show();
			} else {
				AdMob.showInterstitial ();
			}
		}
			// The coroutine starts before MarkLevelCompleted sets completed, but it waits two
			// seconds before reading the flag, so by then it sees true.
			StartCoroutine (WaitForAnimation());
			success.enabled =false;
			MarkLevelCompleted();

	}
	
	private void MarkLevelCompleted() {
		// Records the current level as completed in the MadLevel profile.
		MadLevelManager.MadLevelProfile.SetCompleted(MadLevelManager.MadLevel.currentLevelName, true);
		
		completed = true;

	}
	
	private IEnumerator WaitForAnimation ()
	{
		yield return new WaitForSeconds(2);
		if (completed) {
			// The order of preference is a MadLevel extension that can continue, then the next
			// level in the same group, then the level select screen.
			if (MadLevelManager.MadLevel.hasExtension && MadLevelManager.MadLevel.CanContinue()) {
				MadLevelManager.MadLevel.Continue();
			} else if (MadLevelManager.MadLevel.HasNextInGroup(MadLevelManager.MadLevel.Type.Level)) {
				MadLevelManager.MadLevel.LoadNextInGroup(MadLevelManager.MadLevel.Type.Level);
			} else {
				LoadLevelSelectScreen();
			}
		} else {
			LoadLevelSelectScreen();
		}
	}

	public void LoadLevelSelectScreen() {
		// A level named "MainLevel" in the active configuration is used first. Otherwise the
		// lowest-order level of type Other in the current group is loaded, and an error is logged
		// if there is none.
		if(MadLevelManager.MadLevel.activeConfiguration.FindLevelByName("MainLevel") != null){
			MadLevelManager.MadLevel.LoadLevelByName("MainLevel");
		}
		else{

			// Find level stand by type
			var current = MadLevelManager.MadLevel.currentGroupName;
			var group = MadLevelManager.MadLevel.activeConfiguration.FindGroupByName(current);
			
			var levels = from level in MadLevelManager.MadLevel.activeConfiguration.levels
			where level.groupId == @group.id && level.type == MadLevelManager.MadLevel.Type.Other
				orderby level.order ascending
					select level;
			
			var targetLevel = levels.FirstOrDefault();
			if (targetLevel != null) {
				MadLevelManager.MadLevel.LoadLevelByName(targetLevel.name);
			} else {
				Debug.LogError("Cannot found level to get back to :-(");
			}
		}
		}

}

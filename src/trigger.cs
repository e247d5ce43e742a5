/*
 * Handles the animal pickup. Start finds the scene's gameplay component, turns off the truck's
 * VehicleControl and hides controlfreek. When a collider tagged "Animal" enters this trigger, pick
 * is set and a coroutine restores truck control after two seconds. It also sets
 * gameplay.falsejoystick, so gameplay's Update hides the per-level joysticks and controlfreek
 * becomes the input. While pick is true, Update moves the current level's animal onto this object
 * every frame, and idlescript reads pick to switch animals to idle.
 */
using UnityEngine;
using System.Collections;

public class trigger : MonoBehaviour {
	
	private VehicleControl veh;
	
	public GameObject cheetah;
	public GameObject lion;
	public GameObject elephant;
	public GameObject Zebra;   
	public GameObject deer;   
	public GameObject bear;   
	public GameObject tiger;   
	public GameObject stag;   
	public GameObject cow;   
	public GameObject fox;   
	public GameObject boar;   
	public GameObject hipo;   
	public GameObject rhino;  
	/// <summary>
	/// Set when an Animal-tagged collider enters; idlescript and this Update both act on it every
	/// frame.
	/// </summary>
	public bool pick;
	
	public GameObject truck;
	
	private gameplay game; 
	public GameObject controlfreek;
	
	void Start () {
	
		veh = FindObjectOfType(typeof(VehicleControl)) as VehicleControl;
		truck.GetComponent<VehicleControl>().enabled =false;

		game = FindObjectOfType(typeof(gameplay)) as gameplay;
		controlfreek.SetActive(false);
	}
	
	void Update () {
	
		// Only the animal matching the level argument "L1" to "L13" is moved; for example, "L4"
		// moves Zebra. Copying the position every frame makes the animal follow this object.
		if(pick == true)
		{			
			if(MadLevelManager.MadLevel.arguments == "L1")
			{
				cheetah.transform.position = transform.position;
			}
			if(MadLevelManager.MadLevel.arguments == "L2")
			{
				lion.transform.position = transform.position;
			}
			if(MadLevelManager.MadLevel.arguments == "L3")
			{
				elephant.transform.position = transform.position;
			}
			if(MadLevelManager.MadLevel.arguments == "L4")
			{
				Zebra.transform.position = transform.position;
			}
			if(MadLevelManager.MadLevel.arguments == "L5")
			{
				deer.transform.position = transform.position;
			}
			if(MadLevelManager.MadLevel.arguments == "L6")
			{
				bear.transform.position = transform.position;
			}
			if(MadLevelManager.MadLevel.arguments == "L7")
			{
				tiger.transform.position = transform.position;
			}
			if(MadLevelManager.MadLevel.arguments == "L8")
			{
				stag.transform.position = transform.position;
			}
			if(MadLevelManager.MadLevel.arguments == "L9")
			{
				cow.transform.position = transform.position;
			}
			if(MadLevelManager.MadLevel.arguments == "L10")
			{
				fox.transform.position = transform.position;
			}
			if(MadLevelManager.MadLevel.arguments == "L11")
			{
				boar.transform.position = transform.position;
			}
			if(MadLevelManager.MadLevel.arguments == "L12")
			{
				hipo.transform.position = transform.position;
			}
			if(MadLevelManager.MadLevel.arguments == "L13")
			{
				rhino.transform.position = transform.position;
			}
		}
		
	}
	
	IEnumerator truckdriveenable()
	{
		// The two-second delay keeps the truck from being driven during the pickup moment.
		yield return new WaitForSeconds(2);
		truck.GetComponent<VehicleControl>().enabled =true;
		controlfreek.SetActive(true);
		// Setting this flag makes gameplay hide all level joysticks from now on, leaving
		// controlfreek active.
		game.falsejoystick = true;

	}
	

	void OnTriggerEnter(Collider trig)
	{
		// Entering again starts another coroutine, which repeats the same enabling steps.
		if (trig.gameObject.tag == "Animal")
		{
			StartCoroutine ("truckdriveenable");
			pick = true;
		}
	}
}

/*
 * Once the scene's trigger reports a pickup, the animal plays its Idle clip and turns to face
 * target on every frame.
 */
using UnityEngine;

public class idlescript : MonoBehaviour {

	public AnimationClip anim;
	private Animation anims;
	private trigger trig;
	public Transform target;
	
	void Start () {	
		anims = GetComponent<Animation>();
		trig = FindObjectOfType(typeof(trigger)) as trigger;
	}
	
	void Update () {	
	
		if(trig.pick == true)
		{			
			anims.Play("Idle");
			transform.LookAt (target);
		
		}
	}
}

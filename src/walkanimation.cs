using UnityEngine;

/// <summary>
/// Loops the "Walk" clip every frame, so the animal never leaves it.
/// </summary>
public class walkanimation : MonoBehaviour {

	public AnimationClip walk;
	private Animation anim;
	void Start () {
	
		anim = GetComponent<Animation>();

	}
	
	// Update is called once per frame
	void Update () {
	
		anim.Play("Walk");
	
	}
}

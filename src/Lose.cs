/*
 * Fires the "lose" animation trigger, then plays a laughing sound effect 1.45 seconds later.
 */
using UnityEngine;

public class Lose : MonoBehaviour {

	// Use this for initialization
	Animator _animator;
	public void Start () 
	{  
		this._animator = this.GetComponent <Animator> ();
	}

	public void LoseGame()
	{
		this._animator.SetTrigger ("lose");
		// Invoke finds the method by its name string, so renaming HahaSound breaks this delayed
		// call.
		this.Invoke ("HahaSound",1.45f);
	}

	public void HahaSound()
	{

		AudioHelper.CreatePlayAudioObject(BaseManager.GetInstance().sfxDwarfHahaha);
	}
}

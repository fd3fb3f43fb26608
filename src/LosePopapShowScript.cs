using UnityEngine;

/// <summary>
/// Component with empty Start and Update, so it has no runtime effect.
/// </summary>
public class LosePopapShowScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

using UnityEngine;
using UnityEngine.UI;

public class ImageSetAllDirty : MonoBehaviour {
	private Image image;

	// Use this for initialization
	void Start () {
		image = GetComponent<Image> ();
	}
	
	// Update is called once per frame
	void Update () {
		// Rebuilds layout, mesh and material every frame, picking up outside changes.
		image.SetAllDirty ();
	}
}

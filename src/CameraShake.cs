using UnityEngine;

/********  CameraShake Class  ********/
//Used for making the camera shake and attached to the Camera object.

public class CameraShake : MonoBehaviour
{
	
	//Vars...
	public Transform camTransform;
	private Vector3 originalPos;

	private float shake = 2f;
	private float shakeAmount = 0.09f;
	private float decreaseFactor = 0.5f;

	//Cam setup..
	void Awake()
	{
		if (camTransform == null)
		{
			camTransform = GetComponent(typeof(Transform)) as Transform;
		}
	}

	//Save start pos..
	void OnEnable()
	{
		originalPos = camTransform.localPosition;
	}

	//Update method.
	void Update()
	{
		if (shake > 0)
		{
			// The offset stays within shakeAmount of the saved position.
			camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;

			shake -= Time.deltaTime * decreaseFactor;
		}
		else {
			shake = 0f;
			camTransform.localPosition = originalPos;
			this.enabled = false;
		}
	}

	#region custom methods
	/// <summary>
	/// Re-enabling runs OnEnable, which saves the current position as the rest point; at 0.5 per
	/// second, a shake of 1.5 lasts three seconds.
	/// </summary>
	public void Activate()
	{
		this.enabled = true;
		shake = 1.5f;
		shakeAmount = 0.09f;
		decreaseFactor = 0.5f;
	}
	#endregion

}

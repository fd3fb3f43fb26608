/*
 * Animates a row of sprites as a scrolling dotted line. Start lays the sprites out at ballsOffset
 * steps. Update slides them forward and wraps them back after one step. FixedUpdate hides every
 * sprite at or beyond the visible length, which is the target's local x, capped by shortRayLenght
 * when short mode is on.
 */
using UnityEngine;

public class LerpObjects : MonoBehaviour {

    public Transform target;
    public float targetDistanse;
    public SpriteRenderer[] sprites;
    public GameObject hidenObject;
    public bool shortRayIsActive;
    public float shortRayLenght = 1;
    public Vector3 ballsOffset = new Vector3(0.6f, 0, 0);
    public float lerpSpeed = 1.3f;
    public float ballsPositionX;
    /// <summary>
    /// Resting x of each sprite, filled by ChangeBallsPositions.
    /// </summary>
    private float[] spritesBasePositions;

	// Use this for initialization
	void Start () {
        ChangeBallsPositions();
	}

    // Update is called once per frame
    void Update() {
        UpdateSprites();
    }

    public void ChangeBallsPositions()
    {
        spritesBasePositions = new float[sprites.Length];
        
        for (int i = 0; i < sprites.Length; i++)
        {
            sprites[i].transform.localPosition = ballsOffset * i;
            spritesBasePositions[i] = sprites[i].transform.localPosition.x;
        }
    }

    void UpdateSprites() {
        targetDistanse = target.localPosition.x;
        
        // The offset grows by 2 × lerpSpeed per second; at the default 1.3 with a 0.6 step it
        // wraps about every 0.23 s.
        ballsPositionX += lerpSpeed * (Time.deltaTime*2);
        
        int i = 0;
        // The last sprite is outside this loop and keeps its laid-out position.
        for (; i < sprites.Length - 1; i++) {
            if (ballsPositionX >= ballsOffset.x)
            {
                ballsPositionX = 0;
                sprites[i].transform.localPosition = new Vector3(spritesBasePositions[i], 0, 0);
            }
            
            sprites[i].transform.localPosition = new Vector3(ballsOffset.x * i + ballsPositionX, 0, 0);
        }
    }

    void FixedUpdate()
    {
        if (shortRayIsActive)
        {
            // Short mode uses the smaller of shortRayLenght and the target distance.
            if (shortRayLenght > targetDistanse)
            {
                RayWithDistance(targetDistanse);
            }
            else
            {
                RayWithDistance(shortRayLenght);
            }
        }
        else
        {
            RayWithDistance(targetDistanse);
        }
    }

    public void RayWithDistance(float distance)
    {
        for (int i = 0; i < sprites.Length; i++)
        {
            if (distance <= sprites[i].transform.localPosition.x)
            {
                sprites[i].enabled = false;
            }
            else
            {
                sprites[i].enabled = true;
            }

            // The first sprite stays hidden whatever the distance.
            sprites[0].enabled = false;
        }
    }

    public void EnableShort()
    {
        shortRayIsActive = true;
    }

    public void EnableExtended()
    {
        shortRayIsActive = false;
    }

    public void Hide()
    {
		if (hidenObject)
            hidenObject.SetActive(false);
    }
    public void Show()
    {
		if (hidenObject)
            hidenObject.SetActive(true);
    }
}

/*
 * Stretches a sprite to fill the main orthographic camera's view, e.g. orthographicSize 5 on a
 * 1920x1080 screen gives 10 by about 17.8 world units, divided by the sprite's size.
 */
using UnityEngine;

public class ScalableBackground : MonoBehaviour {
	void Start () {
        var sr = GetComponent<SpriteRenderer>();
        if (sr == null) {
            return;
        }
        transform.localScale = new Vector3(1, 1, 1);
        float width = sr.sprite.bounds.size.x;
        float height = sr.sprite.bounds.size.y;
        double worldScreenHeight = Camera.main.orthographicSize * 2.0;
        double worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;
        transform.localScale = new Vector2((float)worldScreenWidth / width, (float)worldScreenHeight / height);
    }
}

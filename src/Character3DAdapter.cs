/*
 * Each frame, copies the UI sprite's image and horizontal flip onto a SpriteRenderer.
 */
using UnityEngine;

public class Character3DAdapter : MonoBehaviour {
    public UI2DSprite parentSprite;
    public SpriteRenderer childSprite;

	// Use this for initialization
	void Start () 
    {
        
	}
    void Update()
    {
        if (parentSprite.sprite2D != childSprite.sprite)
        {
            childSprite.sprite = parentSprite.sprite2D;
        }

        if (parentSprite.flip == UIBasicSprite.Flip.Horizontally)
        {
            childSprite.flipX = true;
        }
        else
        {
            childSprite.flipX = false;
        }
    }

    public void AdjustSizeToParent()
    {
        // Scale follows the parent's width; for example, width 100 gives 61.75 on x and y.
        float scale = parentSprite.width * 0.6175f;
        transform.localScale = new Vector3(scale, scale, 1);
    }
}

/*
 * Picks the countdown image from the label's text. "3", "2" and "1" load their matching sprites,
 * and any other text, including empty, loads count_0.
 */
using UnityEngine;

public class CountDownAdapter : MonoBehaviour
{
    public UILabel count;
    public SpriteRenderer renderer;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {   
    }

    /// <summary>
    /// Runs after every Update this frame, so it sees label text written there; the sprite is
    /// reloaded each frame.
    /// </summary>
    void LateUpdate ()
    {
        if(count.text == "3")
        {
            renderer.sprite = Resources.Load<Sprite>("png/count_3");
        }
        else if(count.text == "2")
        {
            renderer.sprite = Resources.Load<Sprite>("png/count_2");
        }
        else if(count.text == "1")
        {
            renderer.sprite = Resources.Load<Sprite>("png/count_1");
        }
        else
        {
            renderer.sprite = Resources.Load<Sprite>("png/count_0");
        }
        
    }
}

/*
 * Scrolls a label leftward like a ticker. Once its right edge passes x = 0, it wraps the label
 * back to start at the background sprite's width.
 */
using UnityEngine;

public class ScriptTop : MonoBehaviour
{
    public GameObject m_Scroll_back;
    public GameObject m_Scroll_label;
    public GameObject m_Time_label;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (m_Scroll_label.transform.localPosition.x + m_Scroll_label.GetComponent<UILabel>().width > 0)
        {
            // Moves 0.2 units per second along the transform's own x axis.
            m_Scroll_label.transform.Translate(-Time.deltaTime / 5, 0, 0);
        }
        else
        {
            // The restart point is the background's width, so the text re-enters from the right
            // edge.
            m_Scroll_label.transform.localPosition = new Vector3(
                m_Scroll_back.GetComponent<UISprite>().width, 0, 0);
        }
    }
}

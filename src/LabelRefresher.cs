using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class LabelRefresher : MonoBehaviour
{
    /// <summary>
    /// Taken on the first frame; redrawing starts the next frame.
    /// </summary>
    UILabel label;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update ()
	{
        if (label == null)
        {
            label = GetComponent<UILabel>();
            return;
        }
        // Forces NGUI to rebuild the label every frame.
        label.MarkAsChanged();
	}
}

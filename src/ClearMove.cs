using UnityEngine;

public class ClearMove : MonoBehaviour {
    public UILabel label;
	
	// Update is called once per frame
	void Update () {
        // Read every frame, so the label always shows the current move count.
        label.text = Singleton<GameManager>.Instance.moveUsed.ToString();
	}
}

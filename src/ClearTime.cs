/*
 * Shows elapsed time as whole seconds, then hundredths padded to two digits; for example, 12.345
 * shows as " 12'34\"".
 */
using UnityEngine;

public class ClearTime : MonoBehaviour {
    public UILabel label;
	
	// Update is called once per frame
	void Update () {
        float time = Singleton<GameManager>.Instance.timeElapsed;
        label.text = " " + ((int)(time / 1.0f)).ToString() + "'" +
            ((int)((time - (int)(time)) * 100.0f)).ToString("D2") + "\"" ;
	}
}

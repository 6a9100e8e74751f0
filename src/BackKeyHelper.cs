using UnityEngine;

public class BackKeyHelper : MonoBehaviour
{
    public EventDelegate backKeyEvent;
    public GameObject popupParent;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // While any popup is open under popupParent, the back key is left to the popup.
        if(popupParent != null && popupParent.transform.childCount > 0)
        {
            return;
        }
        if ( Input.GetKeyUp(KeyCode.Escape))
        {
            // Fires on key release, so one press runs the event once.
            backKeyEvent.Execute();
        }
    }
}

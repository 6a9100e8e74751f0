using UnityEngine;

/// <summary>
/// Sets the target frame rate in Awake, before Start runs anywhere.
/// </summary>
public class FrameRate : MonoBehaviour
{
    public int frameRate = 60;

    void Awake()
    {
        Application.targetFrameRate = frameRate;
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

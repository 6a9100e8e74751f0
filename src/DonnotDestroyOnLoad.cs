using UnityEngine;

/// <summary>
/// Keeps its object across scene loads.
/// </summary>
public class DonnotDestroyOnLoad : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		DontDestroyOnLoad(this.gameObject);
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}

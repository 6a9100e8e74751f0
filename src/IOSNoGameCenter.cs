/*
 * On iPhone players, this object stays active only while Game Center is authenticated; it checks
 * in Start and again in Update. On other platforms its active state is left as it is.
 */
using UnityEngine;

public class IOSNoGameCenter : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        if ( Application.platform == RuntimePlatform.IPhonePlayer )
        {
            if ( !G.Platform.IsAuth( ServiceType.GameCenter ) )
            {
                gameObject.SetActive( false );
            }
            if ( G.Platform.IsAuth( ServiceType.GameCenter ) )
            {
                gameObject.SetActive( true );
            }
        }
    }
	
    // Update is called once per frame
    void Update()
    {
        // The same check is repeated every frame while the object is active.
        if ( Application.platform == RuntimePlatform.IPhonePlayer )
        {
            if ( !G.Platform.IsAuth( ServiceType.GameCenter ) )
            {
                gameObject.SetActive( false );
            }
            if ( G.Platform.IsAuth( ServiceType.GameCenter ) )
            {
                gameObject.SetActive( true );
            }
        }
    }
}

/*
 * A coroutine waits frame by frame until IsLoaded becomes true; Texture2D holds the result.
 */
using System.Collections;
using UnityEngine;

public class ProfileTextureRequest
{
	public bool IsLoaded = false;
	public Texture2D Texture2D = null; 
	public IEnumerator ProcessWaitForLoad()
	{
		while (!IsLoaded)
		{
			yield return null;
		}
	}
}

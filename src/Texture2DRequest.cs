/*
 * Holds a URL and its downloaded texture; Dispose destroys the texture immediately and clears it,
 * but only when Url is non-null.
 */
using System;
using UnityEngine;

public class Texture2DRequest : IDisposable
{
	public bool IsLoaded = false;

	public Texture2D Texture2D = null;

	public readonly string Url;

	public Texture2DRequest(string url)
	{
		Url = url;
	}

	public void Dispose()
	{
		if (Url != null && Texture2D != null)
		{
            UnityEngine.Object.DestroyImmediate(Texture2D);
			Texture2D = null;
		}
	}
}

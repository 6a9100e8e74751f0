// Stand-in for NGUI's UICamera: marks the camera that draws the interface and takes its touches.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static List<UICamera> list = new List<UICamera>();

	public static Camera mainCamera
	{
		get
		{
			foreach (UICamera c in list)
				if (c != null) return c.GetComponent<Camera>();
			return null;
		}
	}

	protected void OnEnable() { list.Add(this); }
	protected void OnDisable() { list.Remove(this); }
}
